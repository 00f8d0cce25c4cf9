/*
 * Encrypts strings to Base64 and decrypts them back, using the key from GameManager.AESKey.
 * Encryption always uses RC2 in CBC mode, with the first five key bytes and an 8-byte IV. It
 * prefixes the output with NEW_ENCRYPTION_PREFIX unless serverEnc is set. Decryption picks RC2 or
 * AES from the prefix, tries the other algorithm on any exception, and returns null if both fail.
 * Every cipher runs through Transform.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class SimpleAES
{
    bool serverEnc;
    byte[] key;
    byte[] vector;

    byte[] vectorUsa;
    byte[] keyUsa;

    ICryptoTransform encryptor;
    ICryptoTransform decryptor;
    UTF8Encoding encoder;

    RijndaelManaged rm;
    RC2CryptoServiceProvider rc2crypto;

    const string NEW_ENCRYPTION_PREFIX = "CRIMSON";
    const int USA_KEY_LENGTH = 5;

    public SimpleAES()
    {
        // AESKey must hold at least USA_KEY_LENGTH bytes, or the copy below throws. For AES it
        // must also be 16, 24 or 32 bytes long; otherwise AES decryption throws and Decrypt's
        // catch handles it.
        key = Singleton<PrefabReferences>.Instance.GameManager.AESKey;

        keyUsa = new byte[USA_KEY_LENGTH];

        for (int i = 0; i < USA_KEY_LENGTH; i++)
        {
            keyUsa[i] = Singleton<PrefabReferences>.Instance.GameManager.AESKey[i];
        }

        // The 16-byte IV matches the AES block size, and the 8-byte IV matches RC2's block.
        vector = new byte[] { 0x4d, 0x12, 0x79, 0xb1, 0x17, 0xc9, 0xd1, 0x20, 0x63, 0xbf, 0x59, 0xa4, 0x9f, 0x00, 0xe1, 0x07 };
        vectorUsa = new byte[] { 0x4d, 0x12, 0x79, 0xb1, 0x17, 0xc9, 0xd1, 0x20 };

        rm = new RijndaelManaged();
        rc2crypto = new RC2CryptoServiceProvider();
        rc2crypto.Mode = CipherMode.CBC;
        encoder = new UTF8Encoding();
    }


    /// <summary>
    /// The padding mode applies to both algorithms. Server mode drops the prefix, so its output
    /// takes the AES-first path in Decrypt.
    /// </summary>
    public SimpleAES(PaddingMode paddingMode, bool serverEnc) : this()
    {
        rc2crypto.Padding = paddingMode;
        rm.Padding = paddingMode;

        this.serverEnc = serverEnc;
    }




    public string Encrypt(string unencrypted)
    {
        // If byte encryption failed and returned null, Convert.ToBase64String throws
        // ArgumentNullException here.
        string enc = Convert.ToBase64String(Encrypt(encoder.GetBytes(unencrypted)));


        if (!serverEnc)
        {
            enc = NEW_ENCRYPTION_PREFIX + enc;
        }

        return enc;
    }

    public string Decrypt(string encrypted)
    {
        string result = null;

        // Null input throws here, because StartsWith is called on it.
        if (encrypted.StartsWith(NEW_ENCRYPTION_PREFIX))
        {
            encrypted = encrypted.Remove(0, NEW_ENCRYPTION_PREFIX.Length);


            try
            {
                // Bad Base64, a wrong key or bad padding throws here, which sends control to the
                // AES attempt.
                result = encoder.GetString(DecryptRC2(Convert.FromBase64String(encrypted)));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Decryption error in RC2 " + e.Message + " trying AES");

                try
                {
                    result = encoder.GetString(DecryptAES(Convert.FromBase64String(encrypted)));

                }

                catch (Exception e2)
                {
                    result = null;
                    UnityEngine.Debug.LogWarning("Decryption error in AES after RC2 " + e2.Message);
                }
            }
            
            
            

           
        }
        else
        {
            try
            {
                
                result = encoder.GetString(DecryptAES(Convert.FromBase64String(encrypted)));

            }
            catch (Exception e2)
            {
                UnityEngine.Debug.LogWarning("Decryption Error in AES " + e2.Message + " trying RC2");

                try
                {
                    result = encoder.GetString(DecryptRC2(Convert.FromBase64String(encrypted)));


                }
                catch (Exception e3)
                {
                    result = null;
                    UnityEngine.Debug.LogWarning("Decryption Error in RC2 afetr AES " + e3.Message);
                }

            }
        }
        

        return result;
    }



    public byte[] Encrypt(byte[] buffer)
    {
        // A new encryptor is built on each call and kept in the field only as the last one used.
        encryptor = rc2crypto.CreateEncryptor(keyUsa, vectorUsa);

        byte[] enc = null;

        try
        {
            enc = Transform(buffer, encryptor);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Encryptor Fatal Error !!!! : " + e.Message);
        }


        return enc;
    }


    private byte[] DecryptRC2(byte[] buffer)
    {
        byte[] dec = null;

        decryptor = rc2crypto.CreateDecryptor(keyUsa, vectorUsa);
        dec = Transform(buffer, decryptor);


        return dec;
    }




    private byte[] DecryptAES(byte[] buffer)
    {
        decryptor = rm.CreateDecryptor(key, vector);
        return Transform(buffer, decryptor);
    }



    protected byte[] Transform(byte[] buffer, ICryptoTransform transform)
    {
        MemoryStream stream = new MemoryStream();
        using (CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
        {
            cs.Write(buffer, 0, buffer.Length);
            // FlushFinalBlock pads and writes the last block. On decryption it checks the padding
            // and throws on a wrong key or corrupted data.
            cs.FlushFinalBlock();

        }
        // Disposing the CryptoStream also closes the MemoryStream, but ToArray still works on a
        // closed MemoryStream.
        return stream.ToArray();
    }
}
