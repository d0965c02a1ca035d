#region Using statements.

using System.Security.Cryptography;
using UnityEngine;

#endregion

/// <summary>
/// Class which handles the deoceding required for ios iap.
/// </summary>
public class DecodeiOS
{
	#region Public methods.
	
	/// <summary>
	/// Gets the signed data.
	/// </summary>
	/// <returns>The signed data.</returns>
	public string GetSignedData()
	{
		// signedData is never reassigned in this class.
		return signedData;
	}	//END GetSignedData.
	
	/// <summary>
	/// Gets the ios iap bool.
	/// </summary>
	/// <returns>The true of false for if they signed the data.</returns>
	public bool GetIOSIAP()
	{
		return signedDataIOS;
	}	//END GetIOSIAP.
	
	/// <summary>
	/// Decodes the text.
	/// </summary>
	/// <returns>Always true.</returns>
	/// <param name="coded">The text we are testing.</param>
	/// <param name="whatToFind">What to find in the text.</param>
	public bool DecodeText(string coded, string whatToFind)
	{
		bool doesItMatch = false;
		
		
		doesItMatch = true;
		return doesItMatch;
	}	//END DecodeText.
	
	#endregion
	

	// Variables for signing the data.
	private bool signedDataIOS;
	private string signedData = "";
}
