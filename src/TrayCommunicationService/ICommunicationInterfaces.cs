/*
 * WCF service contracts that the local service calls on the tray. Tray implements each operation,
 * covering shutdown, the folder picker, language and logging.
 */
using System.ServiceModel;
using DSATray.ViewModels;
using Intel.DSA.CommonCore.Models;

namespace DSATray.TrayCommunicationService
{
    [ServiceContract]
    public interface ITrayControl
    {
        [OperationContract]
        void Stop();
    }

    [ServiceContract]
    public interface ISettingsSupport
    {
        [OperationContract]
        void OpenFolderDialog();

        [OperationContract]
        void UpdateLanguage();

        [OperationContract]
        void RestartLogging();
    }

    /// <summary>
    /// The contract that the tray hosts: every operation the service may call on it.
    /// </summary>
    [ServiceContract]
    public interface ITray : ITrayControl, ISettingsSupport
    {
    }
}
