namespace GameBase
{
    // The namespace is only named by using lines; this type makes it exist.
    internal static class GameBaseNamespace
    {
    }
}
