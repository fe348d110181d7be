/// <summary>
/// Whoever asks CurrencyManager to spend on its behalf; DidSpend tells it whether the spend was
/// made.
/// </summary>
public interface ICurrencySpender
{
	void DidSpend(bool success);
}
