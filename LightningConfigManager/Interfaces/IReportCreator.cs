/*
 * Turns a list of report rows into the bytes of one report file.
 */
using System.Collections.Generic;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IReportCreator<T> where T : IReport
    {
        byte[] Create(List<T> dto);
    }
}
