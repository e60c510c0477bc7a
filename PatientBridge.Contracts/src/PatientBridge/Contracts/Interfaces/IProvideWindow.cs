/*
 * Declares one asynchronous call that lets a caller choose a window and get its WindowInfo.
 */
using System.Threading.Tasks;

namespace PatientBridge.Contracts.Interfaces
{
    public interface IProvideWindow
    {
        Task<Objects.WindowInfo> SelectWindowAsync();
    }
}
