/*
 * Abstracts one parameterless call that opens settings and returns nothing.
 */
namespace sydeNo.Mobile.Shared.Contract
{
    public interface ILocSettings
    {
        void OpenSettings();
    }
}
