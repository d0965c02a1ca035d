using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class ShopTests {

	[Fact]
	public void SignatureCheckAcceptsItsKeysSignatureAndRefusesATamperedOne() {
		EngineHost.Reset();
		using (RSA rsa = RSA.Create(2048)) {
			string key = Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
			string receipt = "{\"productId\":\"com.drasaren.guitartuna.proversion\",\"purchaseState\":0}";
			byte[] signature = rsa.SignData(Encoding.UTF8.GetBytes(receipt), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);

			Assert.True(new AndroidDecrypt().VerifyPublicPrivateBase64(receipt, Convert.ToBase64String(signature), key));
			signature[signature.Length / 2] ^= 1;
			Assert.False(new AndroidDecrypt().VerifyPublicPrivateBase64(receipt, Convert.ToBase64String(signature), key));
		}
	}
}
