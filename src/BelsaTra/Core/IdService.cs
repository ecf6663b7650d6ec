/*
 * Hands out identifiers counting down from -1: -1, -2, -3, and so on.
 */
namespace BelsaTra.Core
{
    public static class IdService
    {
        static int nextId = -1;

        public static int GetUniqueId()
        {
            return nextId--;
        }
    }
}
