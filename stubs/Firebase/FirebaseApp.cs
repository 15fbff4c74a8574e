// Stand-in for the analytics service's app: answers as the service does off Android, where nothing is missing.
using System.Threading.Tasks;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> FixDependenciesAsync()
        {
            return Task.FromResult(CheckDependencies());
        }
    }
}
