// Stand-in for the Facebook SDK: GlobalGameController only imports the namespace; nothing of it is called.
namespace Facebook.Unity
{
    public static class FB
    {
    }
}
