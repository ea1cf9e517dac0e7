/*
 * Declares a single parameterless callback, OnCoinAmountChanged, for implementers.
 */
namespace FenbeTor
{
    public interface ICurrencyProvider
    {
        void OnCoinAmountChanged();
    }
}
