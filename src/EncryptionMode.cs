/// <summary>
/// Two encryption modes, with explicit values 0 and 10 rather than positional numbers.
/// </summary>
public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10
}
