namespace Common
{
    // The namespace is only named by using lines; this type makes it exist.
    internal static class CommonNamespace
    {
    }
}
