/*
 * Remote video log agent whose batching configuration uses a NextBatchAgent as its batch agent, so
 * each batch is turned into stats records.
 */
namespace RenbeRia.Silverlight.Play.Shell.Views
{
    using Microsoft.SilverlightMediaFramework.Logging;
    using Microsoft.SilverlightMediaFramework.Plugins.Monitoring;

    public class RemoteLogAgent : RemoteVideoLogAgent
    {
        public RemoteLogAgent()
            : base(GetConfig())
        {
        }

        private static BatchingConfig GetConfig()
        {
            BatchingConfig config = new BatchingConfig();
            config.BatchAgent = new NextBatchAgent();
            return config;
        }
    }
}
