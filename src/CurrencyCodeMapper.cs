using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Writes a price that the store reported in an ISO 4217 currency code the way a shop label shows
/// it: with the currency's symbol before or after the amount, and with cents only for the
/// currencies that have them. A code not in the table is written after the amount.
/// </summary>
public static class CurrencyCodeMapper
{
    class CurrencyFormat
    {
        public string Symbol;
        public bool SymbolFirst;
        public int Decimals;

        public CurrencyFormat(string symbol, bool symbolFirst, int decimals)
        {
            Symbol = symbol;
            SymbolFirst = symbolFirst;
            Decimals = decimals;
        }
    }

    static readonly Dictionary<string, CurrencyFormat> Formats = new Dictionary<string, CurrencyFormat>
    {
        { "USD", new CurrencyFormat("$", true, 2) },
        { "CAD", new CurrencyFormat("CA$", true, 2) },
        { "AUD", new CurrencyFormat("A$", true, 2) },
        { "GBP", new CurrencyFormat("\u00a3", true, 2) },
        { "EUR", new CurrencyFormat("\u20ac", false, 2) },
        { "JPY", new CurrencyFormat("\u00a5", true, 0) },
        { "CNY", new CurrencyFormat("CN\u00a5", true, 2) },
        { "INR", new CurrencyFormat("\u20b9", true, 2) },
        { "RUB", new CurrencyFormat("\u20bd", false, 2) },
        { "BRL", new CurrencyFormat("R$", true, 2) },
        { "CHF", new CurrencyFormat("CHF", true, 2) },
        { "PLN", new CurrencyFormat("z\u0142", false, 2) },
        { "HUF", new CurrencyFormat("Ft", false, 0) },
    };

    public static string GetFormattedValue(string currencyCode, float value)
    {
        string code = string.IsNullOrEmpty(currencyCode) ? string.Empty : currencyCode.Trim().ToUpperInvariant();
        CurrencyFormat format;
        if (!Formats.TryGetValue(code, out format))
        {
            string amount = value.ToString("0.00", CultureInfo.InvariantCulture);
            return code.Length > 0 ? amount + " " + code : amount;
        }

        string number = value.ToString(format.Decimals == 0 ? "#,0" : "#,0.00", CultureInfo.InvariantCulture);
        return format.SymbolFirst ? format.Symbol + number : number + " " + format.Symbol;
    }
}
