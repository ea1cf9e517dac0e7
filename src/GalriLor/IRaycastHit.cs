/*
 * Callbacks for an object that a raycast either hits or misses.
 */
namespace GalriLor
{
    public interface IRaycastHit
    {
        void OnHit();

        void OnNoHit();
    }
}
