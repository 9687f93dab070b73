/*
 * Abstracts one parameterless call to listen to an SMS retriever, returning nothing.
 */
namespace sydeNo.Mobile.Shared.Contract
{
    public interface IListenToSmsRetriever
    {
        void ListenToSmsRetriever();
    }
}
