/*
 * Runs two independent server exchanges: obtaining a gift code for an avatar and redeeming a code.
 * Each request stores a fresh random string and sends it encrypted through its own HttpRequest
 * component. When that component reports completion, the reply is decrypted with GiftDataParse and
 * checked for the same random string, and a GiftResponse goes to OnObtainCodeResponse or
 * OnUseCodeResponse. GetAvatarFromCode separately decodes an 8-letter code into an avatar locally,
 * with no server call.
 */
using System;
using UnityEngine;

public class GiftProtocol : MonoBehaviour
{
	public enum CodeUsedStatus {NOT_APPLICABLE, UNLOCKED, ALREADY_USED, BAD_CODE, VALIDATION_ERROR};
	
	/// <summary>
	/// Four-character statuses compared with the tail of the decrypted use_code_status field; any
	/// other value counts as a validation failure.
	/// </summary>
	private const string UNLOCKED_CIPHER = "avse";
	private const string ALREADY_USED_CIPHER = "fsnb";
	private const string BAD_CODE_CIPHER = "bbcx"; 
	
	private HttpRequest m_obtainCodeRequestor;
	private HttpRequest m_useCodeRequestor;
	
    private string OBTAIN_CODE_URL = "http://www.games-studio.example/jumpbuddies/new/obtaincodeUSA.php";
    private string USE_CODE_URL = "http://www.games-studio.example/jumpbuddies/new/usecodeUSA.php";

    /// <summary>
    /// Starts as an empty handler so the completion methods can invoke it without a null check when
    /// nobody has subscribed.
    /// </summary>
    public Action<GiftResponse> OnObtainCodeResponse = (GiftResponse a) => { };
	public Action<GiftResponse> OnUseCodeResponse =  (GiftResponse a) => { };
	
	public struct GiftResponse
	{
		public bool m_isSuccess;
		public string m_giftCode;
		public HttpRequest.RequestError m_errorType;
		public string m_errorMessage;
		public CodeUsedStatus m_codeUsedStatus;
	}
	
	/// <summary>
	/// Random string of the request in flight, compared against its reply; each new request
	/// overwrites it.
	/// </summary>
	private string m_obtainRandCode = string.Empty;
	private string m_useRandCode = string.Empty;
	
	void Awake()
	{
		// Separate components let an obtain and a use request run at the same time, each with its
		// own completion handler.
		m_obtainCodeRequestor = gameObject.AddComponent<HttpRequest>();
		m_useCodeRequestor = gameObject.AddComponent<HttpRequest>();
		
		m_obtainCodeRequestor.OnRequestFinished += OnObtainCodeRequestFinished;
		m_useCodeRequestor.OnRequestFinished += OnUseCodeRequestFinished;
	}
	
	public void ObtainCodeRequest(AvatarDefinitions.AvatarEnum avatarEnum)
	{
		// Ignores the call while a request is in flight, which also keeps m_obtainRandCode
		// matching the reply still to arrive.
		if(m_obtainCodeRequestor.p_loading)
		{
			return;
		}

		GiftDataParse parser = new GiftDataParse();
		m_obtainRandCode = parser.GenerateRandom();

		WWWForm form = new WWWForm();
		form.AddField("f1", parser.PrepareRequestForCode((int) avatarEnum, m_obtainRandCode));
		
		m_obtainCodeRequestor.SendRequest(OBTAIN_CODE_URL, 3.0f, form);
	}
	
	public void UseCodeRequest(string code)
	{
		if(m_useCodeRequestor.p_loading)
		{
			return;
		}
		
		GiftDataParse parser = new GiftDataParse();
		m_useRandCode = parser.GenerateRandom();
		
		WWWForm form = new WWWForm();
		form.AddField("f1", parser.PrepareRequestForUse(code, m_useRandCode));
		
		m_useCodeRequestor.SendRequest(USE_CODE_URL, 3.0f, form);
	}
	
	public AvatarDefinitions.AvatarEnum GetAvatarFromCode(string code)
	{
        // 26, the base each letter counts in and the highest letter offset the check below
        // accepts.
        int mAX_COUNT_TO_CHARACTER = Convert.ToInt32(25) + 1;

        if (code.Length != GiftDataParse.CODE_LENGTH)
		{
			return AvatarDefinitions.AvatarEnum.None;
		}
		
		//Check validity first
		bool isNotValid = false;
		for (int i = 0; i < GiftDataParse.CODE_LENGTH; i++)
		{
			int val = Convert.ToInt32(code[i] - 'a');
			if (val < 0 || val > mAX_COUNT_TO_CHARACTER)
			{
				isNotValid = true;
				break;
			}
		}
		
		if (isNotValid)
		{
			return AvatarDefinitions.AvatarEnum.None;
		}
		
		// Decodes the code in base 26 with the first letter lowest and keeps the low 7 bits, e.g.
		// "bbaaaaaa" gives 1 + 26 = 27, and "aaeaaaaa" gives 4 × 676 = 2704, whose low 7 bits are
		// 16.
		long resultVal = CodeToLong(code);
		long mask = Convert.ToInt32("01111111", 2); //127
		
		resultVal &= mask;
		
		//Avatar must be available and must not be avatar number 1
		if (!CommonMethods.IsAvatarAvailable((int)resultVal) || ((int)resultVal) == 1)
		{
			// Reached for unavailable avatars and for number 1, e.g. "baaaaaaa" decodes to 1 and
			// yields None.
			return AvatarDefinitions.AvatarEnum.None;
		}
		
		return (AvatarDefinitions.AvatarEnum) ((int)resultVal);
	}
	
	private long CodeToLong(string code)
	{
		int aux;
		
		int MAX_COUNT_TO_CHARACTER = Convert.ToInt32(25) + 1;
		
		long result = 0;
		for (int i = 0; i < GiftDataParse.CODE_LENGTH; i++)
		{
			aux = Convert.ToInt32(code[i] - 'a');
			// Letter i weighs 26 to the power i; eight letters of at most 26 each sum to about
			// 2.2e11, well inside a long.
			result += Convert.ToInt64(System.Math.Pow(MAX_COUNT_TO_CHARACTER, i) * aux);
		}
		
		return result;
	}

    private void OnObtainCodeRequestFinished()
    {
        string code = null;
        string errorMessage = m_obtainCodeRequestor.p_errorMessage;
        // A transport failure leaves isSuccess false, so parsing is skipped and the requestor's
        // own message is reported.
        bool isSuccess = m_obtainCodeRequestor.p_error == HttpRequest.RequestError.NONE;
        HttpRequest.RequestError errorCode = m_obtainCodeRequestor.p_error;

        try
        {
            if (isSuccess)
            {
                GiftDataParse parser = new GiftDataParse();

                //Decrypt and get field
                string codeDecrypted = parser.GetField("code", m_obtainCodeRequestor.p_decodedData);
                // A missing field or a reply without the stored random string fails; GetGiftCode
                // then checks the control code and length.
                if (codeDecrypted != null)
                {
                    //Validate that random number is the same from parse data and decrypted from response
                    if (parser.ValidateRandomFromObtain(codeDecrypted, m_obtainRandCode))
                    {
                        //Get code 
                        code = parser.GetGiftCode(codeDecrypted, ref isSuccess, ref errorMessage);
                    }
                    else
                    {
                        isSuccess = false;
                        errorMessage = "Different R code 2";
                    }
                }
                else
                {
                    errorMessage = "Code field not exist";
                    isSuccess = false;
                }
            }
        }
        catch (Exception e)
        {
            // Malformed replies, such as plaintext too short for the random check, throw and end
            // here as a failure with the raw reply appended.
            isSuccess = false;
            errorMessage = e.Message;

            if (m_obtainCodeRequestor.p_decodedData != null)
            {
                errorMessage = errorMessage + " |||Data: " + m_obtainCodeRequestor.p_decodedData;
            }
        }

        if (!isSuccess)
        {
            // Every failure, including a transport error the requestor already reported, reaches
            // callers as RequestError.OTHER.
            errorCode = HttpRequest.RequestError.OTHER;
            Debug.LogWarning(errorMessage + " . " + m_obtainCodeRequestor.p_decodedData);
        }

        GiftResponse response = new GiftResponse
        {
            m_isSuccess = isSuccess,
            m_errorType = errorCode,
            m_errorMessage = errorMessage,
            m_giftCode = code,
            m_codeUsedStatus = CodeUsedStatus.NOT_APPLICABLE
        };

        OnObtainCodeResponse(response);
    }

    private void OnUseCodeRequestFinished()
    {
        string code = null;
        string errorMessage = m_useCodeRequestor.p_errorMessage;
        bool isSuccess = m_useCodeRequestor.p_error == HttpRequest.RequestError.NONE;
        // Stays BAD_CODE unless a known status is decoded, so failed responses also carry
        // BAD_CODE.
        CodeUsedStatus status = CodeUsedStatus.BAD_CODE;
        HttpRequest.RequestError errorCode = m_useCodeRequestor.p_error;

        try
        {
            if (isSuccess)
            {
                GiftDataParse parser = new GiftDataParse();
                //Decrypt and get field
                string codeDecrypted = parser.GetField("code", m_useCodeRequestor.p_decodedData);
                // Both fields must be present; the status plaintext must repeat the request's
                // random string, which GetUsedStatusCipher checks.
                string useCodeStatus = parser.GetField("use_code_status", m_useCodeRequestor.p_decodedData);

                if (codeDecrypted != null && useCodeStatus != null)
                {
                    //Get code 
                    code = parser.GetGiftCode(codeDecrypted, ref isSuccess, ref errorMessage);

                    if (isSuccess)
                    {//Get status cipher
                        // A null result means GetUsedStatusCipher has already cleared isSuccess,
                        // so none of the branches below changes the outcome.
                        string statusCode = parser.GetUsedStatusCipher(useCodeStatus, codeDecrypted, m_useRandCode, ref isSuccess, ref errorMessage);

                        if (statusCode != null && statusCode.Equals(ALREADY_USED_CIPHER))
                        {
                            status = CodeUsedStatus.ALREADY_USED;
                        }
                        else if (statusCode != null && statusCode.Equals(UNLOCKED_CIPHER))
                        {
                            status = CodeUsedStatus.UNLOCKED;
                        }
                        else if (statusCode != null && statusCode.Equals(BAD_CODE_CIPHER))
                        {
                            status = CodeUsedStatus.BAD_CODE;
                        }
                        else if (statusCode != null)
                        {
                            Debug.LogWarning("Code status :: " + status);
                            errorMessage = "Not valid status cipher";
                            isSuccess = false;
                        }
                    }
                }             
                else
                {
                    errorMessage = "Code field or use_code_status not exist";
                    isSuccess = false;
                }
            }
        }
        catch (Exception e)
        {
            isSuccess = false;
            errorMessage = e.Message;

            if (m_useCodeRequestor.p_decodedData != null)
            {
                errorMessage = errorMessage + " |||Data: " + m_useCodeRequestor.p_decodedData;
            }
        }

        if (!isSuccess)
        {
            errorCode = HttpRequest.RequestError.OTHER;
            Debug.LogWarning(errorMessage);
        }

        GiftResponse response = new GiftResponse
        {
            m_isSuccess = isSuccess,
            m_errorType = errorCode,
            m_errorMessage = errorMessage,
            m_giftCode = code,
            m_codeUsedStatus = status
        };

        OnUseCodeResponse(response);
    }
}
