/*
 * Declares a WCF service with two operations: one returns a list of SystemTask, and one takes an
 * account name with a string list. Both declare Exception faults.
 */
using System.ServiceModel;
using BelveVex;

namespace QuasaVan
{
    [ServiceContract]
    public interface IBelveVexTool
    {
        [OperationContract]
        [FaultContract(typeof(System.Exception))]
        System.Collections.Generic.List<SystemTask> GetTasks();

        [OperationContract]
        [FaultContract(typeof(System.Exception))]
        void ComplitedSystems(string AccountName, System.Collections.Generic.List<string> ComplitedSystems);
    }
}
