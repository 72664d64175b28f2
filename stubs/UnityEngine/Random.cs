// Stand-in for UnityEngine.Random (Unity engine): Range over one shared generator; the
// integer form excludes its upper bound, as Unity's does.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
    }
}
