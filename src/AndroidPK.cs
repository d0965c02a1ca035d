using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Class which handles the assembly and decoding of the public key.
/// </summary>
public class AndroidPK
{
    #region Public methods.

    /// <summary>
    /// Gets the assembled public key.
    /// </summary>
    /// <returns>The public key.</returns>
    public string GetPK()
    {
        // Joins five parts in fixed order: the plain prefix, decoded privateKeyFirst2, the plain
        // middle, decoded privateKeyOriginal1, then privateKeyLast without its first character.
        // Changing the order or any part changes the key.
        return privateKeyFirst + DecodeText(DecodeFromBase64(privateKeyFirst2), "YOUR_XOR_KEY_1") + privateKeyOriginal2 + DecodeText(DecodeFromBase64(privateKeyOriginal1), "YOUR_XOR_KEY_2") + "" + privateKeyLast.Remove (0, 1);
    }   //END GetPK.

    #endregion

    #region Encoders and decoders.

    /// <summary>
    /// Decodes the text.
    /// </summary>
    /// <returns>The decoded text.</returns>
    /// <param name="text">The text to be decoded.</param>
    /// <param name="key">The key to decode the text.</param>
    private string DecodeText(string text, string key)
    {
        // XORs each character with the key, repeated cyclically; with a 3-character key, index 4
        // uses key[1]. Applying it twice with the same key restores the input. An empty key throws
        // DivideByZeroException.
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            stringBuilder.Append((char)(text[i] ^ key[i % key.Length]));
        }
        return stringBuilder.ToString();
    }   //END DecodeText.

    /// <summary>
    /// Encodes the text to base64.
    /// </summary>
    /// <returns>The now based 64 encoded text.</returns>
    /// <param name="plainText">The text to be converted to base 64.</param>
    private string EncodeBase64(string plainText)
    {
        if (plainText != null)
        {
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }
        return null;
    }   //END EncodeBase64.

    /// <summary>
    /// Decodes from the base 64 encoded text.
    /// </summary>
    /// <returns>The finalized text.</returns>
    /// <param name="base64EncodedData">The base 64 encoded.</param>
    private string DecodeFromBase64(string base64EncodedData)
    {
        if (base64EncodedData != null)
        {
            // Invalid Base64 throws FormatException. A null input returns null, which makes
            // DecodeText throw.
            byte[] plainTextBytes = Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(plainTextBytes);
        }
        return null;
    }   //END DecodeFromBase64.
    #endregion
    
    #region Send data strings.

    // The known key sends.
    private const string privateKeyFirst = "YOUR_LICENSE_KEY_START";
    private const string privateKeyOriginal1 = "WU1SGi4UXEtdTIDXMF==";
    private const string privateKeyFirst2 = "WU1SGi4UXEtdTIDXMF==";
    private const string privateKeyOriginal2 = "YOUR_LICENSE_KEY_MIDDLE";
    private const string privateKeyLast = "_YOUR_LICENSE_KEY_END";
    #endregion
}
