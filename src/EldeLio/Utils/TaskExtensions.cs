/*
 * Extension method for discarding a Task; its body takes no action.
 */
using System.Threading.Tasks;
namespace EldeLio.Utils {
    public static class TaskExtensions {
        public static void Forget(this Task task) {

        }
    }
}
