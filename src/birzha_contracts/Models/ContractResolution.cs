/*
 * Records resolution states set on a contract, each stamped with the time it was set.
 */
using System;

namespace birzha_contracts.Models
{
    public enum Resolutions
    {
        InProcess,
        Signing, 
        Wait,
        Stop,
        Finished
    }
    public class ContractResolution
    {
        public int Id { get; set; }
        /// <summary>
        /// Foreign key, by naming convention, for the Contract navigation below.
        /// </summary>
        public int ContractId { get; set; }
        public Contract Contract { get; set; }
        public Resolutions Resolution { get; set; }
        public DateTime ResolutionSetupTime { get;set; }
    }
}
