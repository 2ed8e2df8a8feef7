/*
 * Maps a sync algorithm type to an implementation: Basic gives a new SyncBasicAlgorithm, Advanced
 * throws, and any other value returns null.
 */
namespace DormeMex.ClientLibrary.Sync
{
    using System;

    /// <summary>
    ///  Create a sync algorithms.
    /// </summary>
    public class PSSyncAlgorithmsCreater
    {
        /// <summary>
        /// Create
        /// </summary>
        /// <param name="type">Sync Algorithms Type</param>
        /// <returns>InterfaceSyncAlgorithms</returns>
        public ISyncAlgorithms Create(PSSyncAlgorithmType type)
        {
            ISyncAlgorithms algorithms = null;
            // Values matched by no case leave algorithms null, so callers get null back and must
            // check it before use.
            switch (type)
            {
                case PSSyncAlgorithmType.Basic:
                    algorithms = new SyncBasicAlgorithm();
                    break;
                case PSSyncAlgorithmType.Advanced:
                    throw new Exception();
                default:
                    break;
            }

            return algorithms;
        }
    }
}
