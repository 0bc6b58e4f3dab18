/// <summary>
/// A logging stub whose Log method discards every message it receives.
/// </summary>
public class MyDebug
{
    public static void Log(string message)
    {
    }
}
