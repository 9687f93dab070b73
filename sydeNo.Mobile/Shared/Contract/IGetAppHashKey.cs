/*
 * Abstracts one parameterless call that returns an app hash key string.
 */
namespace sydeNo.Mobile.Shared.Contract
{
    public interface IGetAppHashKey
    {
        string GetAppHashKey();
    }
}
