// Stand-in for the maker's licence server, which can't be had here: it refuses every licence
// and grants no trial.
namespace Stubs
{
    public static class LicenceServer
    {
        public static bool Validate(string licence, out bool trial)
        {
            trial = false;

            return false;
        }
    }
}
