/*
 * Keeps a value behind a tamper check, both in memory and in PlayerPrefs. AntiHackBase writes the
 * value's text twice, joined by DELIMITER, encrypts it with SimpleAES and stores it under the key
 * given to the constructor. On load it decrypts and splits the text, and accepts the value only
 * when both copies match; otherwise it resets to default and logs an error. Subclasses supply
 * p_value storage and a parser. The parameterless constructors leave the prefs key null.
 */
using System;
using UnityEngine;

public abstract class AntiHackBase<T>
{
    public abstract T p_value { get; set; }
    public abstract void SaveToPrefs();
    public abstract void LoadFromPrefs();
    private const string DELIMITER = "|::AAA::|";

    string m_prefsKey; //key by which we store data on storage device

    public delegate T ParserDelegate(string val);

    public AntiHackBase()
    {
        p_value = default(T);
    }

    public AntiHackBase(string key)
        : this()
    {
        m_prefsKey = key;

    }

    protected void SaveToDisc()
    {
        SimpleAES aes = new SimpleAES();
        string preText = p_value.ToString() + DELIMITER + p_value.ToString();
        string encText = aes.Encrypt(preText);
        PlayerPrefs.SetString(m_prefsKey, encText);
    }

    protected void LoadFromDisc(ParserDelegate ParserFunc)
    {
        SimpleAES aes = new SimpleAES();
        // A missing key returns the doubled delimiter, which the next check catches, so a value
        // that was never saved loads as default without logging.
        string encText = PlayerPrefs.GetString(m_prefsKey, DELIMITER + DELIMITER);

        if (encText.Equals(DELIMITER + DELIMITER))
        {
            p_value = default(T);
            return;
        }


        string decText = aes.Decrypt(encText);
        if (decText == null)
        {
            decText = string.Empty;
        }

        // RemoveEmptyEntries drops blank pieces, so a failed decrypt gives no entries. A saved
        // empty string also gives no entries, so it loads as default and logs.
        string[] strArr = decText.Split(new string[] { DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
        // Example: a saved 42 decrypts to 42|::AAA::|42, which splits into two equal pieces and
        // parses back to 42.
        if (strArr.Length >= 2 && strArr[0].Equals(strArr[1]))
        {
            p_value = ParserFunc(strArr[0]);
            return;
        }

        p_value = default(T);

        //Cheater!!!

        if (strArr.Length < 2)
        {
            Debug.LogError("CHEATER ");
        }
        else
        {
            Debug.LogError("CHEATER " + strArr[0] + "::" + strArr[1]);
        }
    }

}


public class AntiHackInt : AntiHackBase<int>
{

    private const int XOR_KEY = 1532713819;
    private const string UNIQUE_DELIMITER = "384W907";
    /// <summary>
    /// Drawn once per instance, so the second copy in m_strValue can be read back only by the same
    /// object. The saved form uses the plain value from p_value instead.
    /// </summary>
    private int dynamicXor = new System.Random().Next();
    string m_strValue;

    public AntiHackInt() : base() { }

    public AntiHackInt(string key) : base(key) { }

    public override int p_value
    {
        get
        {
            if (m_strValue == null)
            {
                Debug.LogWarning("returned 0,1");
                return 0;
            }


            // The delimiter contains a letter, so it can never appear inside the decimal text of
            // either number, negatives included. Int32.Parse below throws if a piece is not
            // numeric.
            string[] strArr = m_strValue.Split(new string[] { UNIQUE_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
            if (strArr.Length != 2)
            {
                Debug.LogWarning("returned 0,31");
                return 0;
            }

            int val1 = System.Int32.Parse(strArr[0]);
            int val2 = System.Int32.Parse(strArr[1]);

            val1 ^= XOR_KEY;
            val2 ^= dynamicXor;


            if (val1 == val2)
            {
                return val1;
            }
            Debug.LogWarning("returned 0,2");
            return 0;
        }
        set
        {
            // Example: setting 7 stores 7^XOR_KEY and 7^dynamicXor. XORing each again in the
            // getter gives 7 and 7, so 7 is returned. If either number is edited in memory, the
            // two results differ and the getter returns 0.
            int xorVal1 = value ^ XOR_KEY;
            int xored2 = value ^ dynamicXor;
            m_strValue = xorVal1 + UNIQUE_DELIMITER + xored2;
        }
    }

    public override void SaveToPrefs()
    {
        SaveToDisc();
    }

    public override void LoadFromPrefs()
    {
        LoadFromDisc(System.Int32.Parse);
    }
}


public class AntiHackString : AntiHackBase<string>
{

    string strValue;

    public AntiHackString() : base() { }

    public AntiHackString(string key) : base(key) { }

    public override string p_value
    {
        get
        {
            return strValue;
        }
        set
        {
            strValue = value;
        }
    }

    public override void SaveToPrefs()
    {
        SaveToDisc();
    }

    public override void LoadFromPrefs()
    {
        LoadFromDisc(ReturnString);
    }

    /// <summary>
    /// Identity parser passed to LoadFromDisc, since a string needs no conversion.
    /// </summary>
    public string ReturnString(string str)
    {
        return str;
    }

}
