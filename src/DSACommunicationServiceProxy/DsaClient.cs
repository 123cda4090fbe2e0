/*
 * The tray's client of the local DSA service: the service's contract, and DsaClient, whose default
 * constructor takes the contract's endpoint from the program's configuration (App.config).
 */
using System.ServiceModel;
using Intel.DSA.CommonCore.Models;

namespace DSACommunicationServiceProxy
{
    [ServiceContract]
    public interface IDsa
    {
        [OperationContract]
        AutoDetectDetails GetLastScanDetails();

        [OperationContract]
        void OpenFolderDialogResult(SelectFolderResult result, string folder);
    }

    public class DsaClient : ClientBase<IDsa>, IDsa
    {
        public AutoDetectDetails GetLastScanDetails()
        {
            return Channel.GetLastScanDetails();
        }

        public void OpenFolderDialogResult(SelectFolderResult result, string folder)
        {
            Channel.OpenFolderDialogResult(result, folder);
        }
    }
}
