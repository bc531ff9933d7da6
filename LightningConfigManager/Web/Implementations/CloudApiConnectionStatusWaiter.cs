using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Front.Api.LightningConfigManager.Web.Implementations
{
    /// <summary>
    /// Waits until the braratro transport reports "Alive" (CloudApiConnectionStatus.Connected).
    /// </summary>
    public class CloudApiConnectionStatusWaiter
    {
        /// <summary>
        /// True when the connection came within the timeout; false on timeout or cancellation.
        /// </summary>
        public Task<bool> WaitAsync(int timeoutInMilliseconds, CancellationToken cancellationToken)
        {
            return Task.Run(() => WaitHandle.WaitAny(
                new[] { CloudApiConnectionStatus.Connected, cancellationToken.WaitHandle },
                timeoutInMilliseconds) == 0);
        }
    }
}
