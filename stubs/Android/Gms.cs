// Stands in for the Google Play services task binding (Xamarin.GooglePlayServices.Tasks): a finished task
// with its result, and AsAsync to await it.
namespace Android.Gms.Tasks
{
    public sealed class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object? result) => Result = result;

        public Java.Lang.Object? Result { get; }
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static Task AsAsync(this Android.Gms.Tasks.Task task) => Task.FromResult(task.Result);
    }
}
