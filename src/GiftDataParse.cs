/*
 * Builds and checks the encrypted payloads of a gift-code exchange with a server. Each request
 * carries a fresh 32-letter random string after a fixed control code, encrypted and sent as Base64
 * JSON. Replies are decrypted field by field with GetField, then checked for the control code and
 * the same random string before the gift code or a 4-character status is cut out. The check
 * methods report failure through the ref flag and message and return null.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;
using UnityEngine;

public class GiftDataParse
{
	private const string CONTROL_CODE = "AAVVXLLqqwE1200";
	
	private const int RANDOM_LENGTH = 32;
	public const int CODE_LENGTH = 8;
	private const int STATUS_CIPHER_LENGTH = 4;
	
	public string GenerateRandom()
	{
		const int letterCount = 26;
		// 256 % 26 is 22, so only bytes 0 to 233 are kept; 234 is 9 × 26, which gives every letter
		// exactly nine byte values and no bias.
		const int acceptLimit = 256 - (256 % letterCount);
		
		StringBuilder random = new StringBuilder(RANDOM_LENGTH);
		RandomNumberGenerator rng = RandomNumberGenerator.Create();
		byte[] buffer = new byte[RANDOM_LENGTH];
		while (random.Length < RANDOM_LENGTH)
		{
			rng.GetBytes(buffer);
			for (int i = 0; i < buffer.Length && random.Length < RANDOM_LENGTH; i++)
			{
				if (buffer[i] < acceptLimit)
				{
					// Maps an accepted byte to a lowercase letter, e.g. byte 30 gives 30 % 26 = 4,
					// which is 'e'.
					random.Append(Convert.ToChar(97 + buffer[i] % letterCount));
				}
			}
		}
		
		return random.ToString();
	}
	
	public string PrepareRequestForCode(int avatarInt, string random)
	{
		// Plaintext is the control code, the random letters, then the avatar number in decimal,
		// e.g. avatar 5 adds "5".
		string codeData = CONTROL_CODE + random + avatarInt;
		SimpleAES aesDriver = new SimpleAES(PaddingMode.Zeros, true);
		JSONClass jsonNode = new JSONClass();
		codeData = aesDriver.Encrypt(codeData);
		jsonNode.Add("avatarType", new JSONData(codeData));
		
		byte[] result = Encoding.UTF8.GetBytes(jsonNode.ToString());
		
		return Convert.ToBase64String(result);
	}
	
	public string PrepareRequestForUse(string code, string random)
	{
		SimpleAES aesDriver = new SimpleAES(PaddingMode.Zeros, true);
		JSONClass jsonNode = new JSONClass();
		string codeCiphered = aesDriver.Encrypt(CONTROL_CODE + random + code);
		jsonNode.Add("code", new JSONData(codeCiphered));
		
		byte[] result = Encoding.UTF8.GetBytes(jsonNode.ToString());
		
		return Convert.ToBase64String(result);
	}
	
	public string GetUsedStatusCipher(string useCodeDecrypted, string codeDecrypted, string random, ref bool isSuccess, ref string errorMessage)
	{
		// The status plaintext must be exactly control code, 32 random characters and a
		// 4-character status, and must start with the control code.
		if (useCodeDecrypted.Length == RANDOM_LENGTH + CONTROL_CODE.Length + STATUS_CIPHER_LENGTH
		    && useCodeDecrypted.Substring(0, CONTROL_CODE.Length).Equals(CONTROL_CODE))
		{

			// The random check is skipped when the gift-code plaintext is too short to hold the
			// control code, two characters and the random string.
			if (codeDecrypted.Length > CONTROL_CODE.Length + 2 + RANDOM_LENGTH)
			{
				//Verify same random number in both code in one is in decrypted cipher and other in response string
				string useCodeRandomTrue = useCodeDecrypted.Substring(CONTROL_CODE.Length, RANDOM_LENGTH);
				string useCodeRandomResponse = codeDecrypted.Substring(CONTROL_CODE.Length + 2, RANDOM_LENGTH);

				if (!useCodeRandomResponse.Equals(useCodeRandomTrue) || !useCodeRandomResponse.Equals(random))
				{
					isSuccess = false;
					errorMessage = "Different R code " + useCodeRandomTrue + " :: " + useCodeRandomResponse
						+ " : : " ;
				}
			}

			useCodeDecrypted = useCodeDecrypted.Remove(0, CONTROL_CODE.Length + RANDOM_LENGTH);
			// Relies on isSuccess being true on entry; after a random mismatch both branches are
			// skipped and null is returned.
			if (isSuccess && useCodeDecrypted.Length != STATUS_CIPHER_LENGTH)
			{
				errorMessage = "Bad status error 1";
				isSuccess = false;
			}
			else if (isSuccess)
			{
				return useCodeDecrypted;
			}
		}
		else
		{
			errorMessage = "Control Code or length failed";
			isSuccess = false;
		}

		return null;
	}
	
	public string GetGiftCode(string codeDecrypted, ref bool isSuccess, ref string errorMessage)
	{
		// After the control code is removed, the gift code is the two characters before the random
		// string joined with everything after it, and it must total 8 characters: 40 remaining
		// characters leave 8 and pass, 42 leave 10 and fail.
		if (codeDecrypted.Length > CONTROL_CODE.Length && codeDecrypted.Substring(0, CONTROL_CODE.Length).Equals(CONTROL_CODE))
		{
			//Remove control code
			codeDecrypted = codeDecrypted.Remove(0, CONTROL_CODE.Length);
			
			//Len = 32 + 2 + 8
			if (codeDecrypted.Length > 34)
			{
				//Remove random field
				codeDecrypted = codeDecrypted.Remove(2, RANDOM_LENGTH);
				
				//verify len of code num 2(avatarType len)
				if (codeDecrypted.Length == CODE_LENGTH)
				{
					//Code valid
					return codeDecrypted;
				}
				else
				{
					errorMessage = "Bad code lenght 2";
					isSuccess = false;
				}
			}
			else
			{
				errorMessage = "Bad code lenght 1";
				isSuccess = false;
			}
		}
		else
		{
			errorMessage = "Control Code failed";
			isSuccess = false;
		}
		
		return null;
	}
	
	public string GetField(string fieldName, string data)
	{
		JSONNode jsonNode;
		
		SimpleAES aesDriver = new SimpleAES(PaddingMode.Zeros, true);
		jsonNode = JSON.Parse(data);
		
		if (jsonNode != null && jsonNode[fieldName] != null)
		{
			//Decrypt
			string decrypted = aesDriver.Decrypt(jsonNode[fieldName].Value);
			// Removes every NUL character, which is what zero padding leaves after decryption,
			// before any length or substring is compared.
			decrypted = decrypted.Replace('\0'.ToString(), string.Empty);
			
			return decrypted;
		}
		
		return null;
	}
	
	public bool ValidateRandomFromObtain(string codeDecrypted, string random)
	{
		// Throws when the plaintext is shorter than the control code, two characters and the
		// random string.
		return codeDecrypted.Substring(CONTROL_CODE.Length + 2, RANDOM_LENGTH).Equals(random);
	}
}
