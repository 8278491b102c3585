/*
 * Format checks for an email address and for a card number, security code and expiry, each
 * returning true or false. Only IsEmail accepts null; the card checks read Length first and so
 * throw on null.
 */
using System.Text.RegularExpressions;

public class DataValidator
{
    public const string MatchEmailPattern =
    @"^(([\w-]+\.)+[\w-]+|([a-zA-Z]{1}|[\w-]{2,}))@"
    + @"([a-zA-Z]+[\w-]?\.)+[a-zA-Z]{2,}$";

    public static bool IsEmail(string email)
    {
        if (email != null)
            return Regex.IsMatch(email, MatchEmailPattern);
        else
            return false;
    }

    public static bool IsValidCardNumber(string cardNumber)
    {
        // Accepts 13 to 16 characters, every one a digit, so spaces or dashes make it fail.
        if (cardNumber.Length < 13 || cardNumber.Length > 16)
        {
            return false;
        }

        for (int i = 0; i < cardNumber.Length; i++)
        {
            if (!char.IsDigit(cardNumber, i))
                return false;
        }
        return true;
    }

    public static bool IsValidCvvNumber(string cvvNumber)
    {
        // Same digit rule, with 3 or 4 characters.
        if (cvvNumber.Length < 3 || cvvNumber.Length > 4)
        {

            return false;
        }

        for (int i = 0; i < cvvNumber.Length; i++)
        {
            if (!char.IsDigit(cvvNumber, i))
                return false;
        }
        return true;
    }

    public static bool IsValidCardExpiryDate(string expiryDate)
    {
        // Needs exactly six characters: the first two must parse as 1 to 12 and the last four as a
        // nonzero number. A failed parse leaves 0, so "AB" or "00" as the month fails; the value
        // is not compared with the current date.
        if (expiryDate.Length < 6 || expiryDate.Length > 6)
            return false;

        int month = 0;

        int.TryParse(expiryDate.Substring(0, 2), out month);

        if (month < 1 || month > 12)
            return false;

        int year = 0;

        int.TryParse(expiryDate.Substring(2), out year);

        if (year == 0)
            return false;

        return true;
    }
}
