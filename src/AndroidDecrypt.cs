#region Using statements.

using System;
using System.Text;
// For SHA1.
using System.Security.Cryptography;
using UnityEngine;
// For UnityEngine.
using System.IO;
// For IO.

#endregion

/// <summary>
/// Class which handles the encryption and decryption of data for android signature verification of in app purchases.
/// </summary>
public class AndroidDecrypt
{
	#region Public methods.

	/// <summary>
	/// Gets the in app.
	/// </summary>
	/// <returns>The in app.</returns>
	public bool GetInApp()
	{
		// Returns the result of the last VerifyPublicPrivateBase64 call, or true if none has run
		// yet.
		return headerInterface;
	} //END GetInApp.
	
	/// <summary>
	/// Verifies the public and private keys.
	/// </summary>
	/// <returns>True or false for if it's valid.</returns>
	/// <param name="purchaseInfo">Purchase info.</param>
	/// <param name="signature">Signature.</param>
	/// <param name="publicKey">Public key.</param>
	public bool VerifyPublicPrivateBase64(string purchaseInfo, string signature, string publicKey)
	{
		// A null argument throws here rather than returning false.
		if(signature.Length == 0)
		{
			Debug.LogWarning ("Signature length = 0");
			return false;
		}
		if(publicKey.Length == 0)
		{
			Debug.LogWarning ("Public key length = 0");
			return false;
		}
		// Pads with '=' to a multiple of four so FromBase64String accepts it; for example, length
		// 10 becomes 12. Input that is still malformed throws FormatException below, which is not
		// caught.
		if((signature.Length % 4) > 0)
		{
			Debug.LogWarning ("Signature length % 4");
			signature = signature.PadRight(signature.Length + 4 - (signature.Length % 4), '=');
		}
		if((publicKey.Length % 4) > 0)
		{
			Debug.LogWarning ("Public key length % 4");
			publicKey = publicKey.PadRight(publicKey.Length + 4 - (publicKey.Length % 4), '=');
		}
		
		byte[] data = System.Text.Encoding.UTF8.GetBytes(purchaseInfo);
		byte[] signatureBytes = Convert.FromBase64String(signature);
		byte[] publicKeyBytes = Convert.FromBase64String(publicKey);
		
		// The outcome is stored so GetInApp can report it later.
		headerInterface = VerifyPublicPrivate(data, signatureBytes, publicKeyBytes);
		
		return headerInterface;
	}//END VerifyPublicPrivateBase64.
	#endregion
	
	#region Private methods.
	/// <summary>
	/// Gets the RSA parameters.
	/// </summary>
	/// <returns>The RSA parameters.</returns>
	/// <param name="publicKey">Public key.</param>
	private RSAParameters GetRSAParameters(byte[] publicKey)
	{
		// Assumes a 256-byte modulus at offset 33 and a 3-byte exponent at offset 291. A decoded
		// key shorter than 294 bytes throws IndexOutOfRangeException.
		RSAParameters RSAKeyInfo = new RSAParameters();
		
		int modulusOffset = 33;
		int modulusLength = 256;
		
		int exponentOffset = 291;
		int exponentLength = 3;
		
		byte[] publicKeyModulus = new byte[modulusLength];
		
		for(int i = 0; i < modulusLength; i++)
		{
			publicKeyModulus[i] = publicKey[modulusOffset + i];
		}
		
		byte[] publicKeyExponent = new byte[exponentLength];
		
		for(int i = 0; i < exponentLength; i++)
		{
			publicKeyExponent[i] = publicKey[exponentOffset + i];
		}
		
		RSAKeyInfo.Modulus = publicKeyModulus;
		RSAKeyInfo.Exponent = publicKeyExponent;
		
		return RSAKeyInfo;
	}//END GetRSAParameters.
	
	/// <summary>
	/// Verify the public and private.
	/// </summary>
	/// <returns>True or false for if it's verified.</returns>
	/// <param name="data">Data.</param>
	/// <param name="signature">Signature.</param>
	/// <param name="publicKey">Public key.</param>
	private bool VerifyPublicPrivate(byte[] data, byte[] signature, byte[] publicKey)
	{
		// Hashes the UTF-8 purchase data with SHA1. It then checks a PKCS#1 v1.5 signature over
		// that hash against the imported key.
		SHA1 sha = SHA1.Create();
		
		var hash = sha.ComputeHash(data);
		
		var RSAKey = GetRSAParameters (publicKey);
		
		var RSA = new RSACryptoServiceProvider(2048);
		
		RSA.ImportParameters(RSAKey);
		
		var deformatter = new RSAPKCS1SignatureDeformatter(RSA);
		deformatter.SetHashAlgorithm("SHA1");
		return deformatter.VerifySignature(hash, signature);
	}//END VerifyPublicPrivate.
	#endregion
	
	// Private Variables.
	
	private bool headerInterface = true;
}
