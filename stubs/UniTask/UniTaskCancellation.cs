// Stand-in for UniTask's external cancellation (Cysharp.Threading.Tasks): a task that ends with
// the awaited one, or is cancelled as soon as the token is.
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskCancellationExtensions
    {
        public static UniTask AttachExternalCancellation(this UniTask task, CancellationToken cancellationToken)
            => new UniTask(task.AsTask().WaitAsync(cancellationToken));
    }
}
