// Stand-in for the Firebase Unity SDK's app (Firebase.FirebaseApp): every dependency is present here,
// so the checks answer Available at once with already-completed tasks.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus { Available, UnavailableOther }

	public static class FirebaseApp
	{
		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }

		public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }

		public static Task FixDependenciesAsync() { return Task.CompletedTask; }
	}
}
