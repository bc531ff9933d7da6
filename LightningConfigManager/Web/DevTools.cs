/*
 * Adds two diagnostic buttons to the host's plugins menu. One asks for confirmation and a count,
 * then starts that many tasks that throw without being awaited, forcing garbage collection after
 * each so their exceptions go unobserved, and ends with a popup if the plugin kept running. The
 * other asks for a text and raises an external "CloudApiConnectionStatus" notification carrying
 * it. Both callbacks receive a view manager and receipt printer tuple but use only the view
 * manager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.LightningConfigManager.Web
{
    public static class DevTools
    {
        private static readonly ILog Logger = PluginContext.Log;
        private static readonly IOperationService Os = PluginContext.Operations;

        /// <summary>
        /// Any exception from registration is logged as a warning and swallowed; if the first
        /// button fails, the second is not attempted.
        /// </summary>
        public static void SafeRegisterCommands()
        {
            try
            {
                Os.AddButtonToPluginsMenu(
                    "LCM: GenerateUnobservedException",
                    UnobservedExceptionPopupCallback
                );
                Os.AddButtonToPluginsMenu(
                    "LCM: Simulate braratroTransport notification",
                    SimulateBraratroTransportNotification
                );
            }
            catch (Exception e)
            {
                Logger.Warn(e.ToString());
            }

        }

        private static void SimulateBraratroTransportNotification(
            (IViewManager, IReceiptPrinter) obj
        )
        {
            if (
                !obj.Item1.ShowOkCancelPopup(
                    "Симуляция события braratroTransport.",
                    "Вы уверены, что понимаете, как работает сценарий симуляции события braratroTransport? После нажатия \"ДА\", произойдут действия, которые нельзя будет отменить.",
                    "ДА",
                    "НЕТ"
                )
            )
                return;

            // A null, empty or whitespace-only entry sends nothing; any other text is forwarded
            // exactly as typed.
            var message = obj.Item1.ShowKeyboard("Введите послание.",
                "Alive",
                false,
                int.MaxValue,
                false,
                false,
                null, null);

            if (!string.IsNullOrWhiteSpace(message))
            {
                Os.InvokeExternalNotification("CloudApiConnectionStatus", message);
            }
        }

        private static void UnobservedExceptionPopupCallback(
            (IViewManager, IReceiptPrinter) obj
        )
        {
            if (
                !obj.Item1.ShowOkCancelPopup(
                    "Generate Unobserved Exception?",
                    "When you click \"OK\", a task with an unobserved exception will be initiated. This action is designed to test the system's fault tolerance capabilities.",
                    null,
                    null
                )
            )
                return;

            // taskCount starts at 5, which is both the dialog's initial value and the fallback
            // when the dialog does not return a NumberInputDialogResult.
            var exceptionCount = 0;
            var taskCount = 5;
            var result = obj.Item1.ShowInputDialog(
                "Please enter the count of tasks with exceptions.",
                InputDialogTypes.NumberInputDialog,
                taskCount,
                null,
                null
            );
            if (result is NumberInputDialogResult r)
                taskCount = r.Number;

            // Runs taskCount rounds, e.g. entering 3 logs exceptions 1, 2 and 3; zero or a
            // negative number skips straight to the success popup.
            while (exceptionCount < taskCount)
            {
                exceptionCount++;
                Logger.InfoFormat("Generating Unobserved Exception {0}...", exceptionCount);
                // The task is neither awaited nor stored, so its exception can only surface
                // through the unobserved-task path when the faulted task is finalized.
                Task.Run(async () => throw new TaskSchedulerException("Unobserved test exception!"));
                Logger.InfoFormat("Unobserved Exception generated! {0}", exceptionCount);
                Logger.InfoFormat(
                    $@"Running Garbage Collector {exceptionCount}...");
                // Collecting and waiting for finalizers lets faulted tasks that are no longer
                // referenced be finalized now instead of at some later collection.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Logger.InfoFormat(
                    $@"Garbage Collector work {exceptionCount} is done!");
                // Blocks the calling thread 100 ms per round, so the default of 5 takes at least
                // half a second.
                Thread.Sleep(100);
            }

            obj.Item1.ShowOkPopup(
                "Success!",
                @"If you see this window, then the LCM plugin has successfully continued to work after the exclusion.",
                null
            );

        }
    }
}
