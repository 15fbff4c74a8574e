// Stand-in for the analytics service's dependency check result.
namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableInvalid,
        UnavailableOther
    }
}
