/*
 * Pairs an ApplicationBatch with its ApplicationStates in one data contract message, with App at
 * order 1 and States at order 2. The parameterless constructor leaves both at their defaults.
 */
using CommonNetCore.AppManager;
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices
{
    [DataContract]
    public class GRPCThirdApplicationState
    {
        public GRPCThirdApplicationState()
        {

        }

        public GRPCThirdApplicationState(ApplicationBatch p_App,ApplicationStates p_States)
        {
            App = p_App;
            States = p_States;
        }

        [DataMember(Order = 1)]
        public ApplicationBatch App { get; set; }

        [DataMember(Order=2)]
        public ApplicationStates States { get; set; }
    }
}
