using Microsoft.EntityFrameworkCore;
using birzha_contracts.Models;

/// <summary>
/// The DbSet property names are the default table names.
/// </summary>
public class MvcContractContext : DbContext
{
    public DbSet<Contract> Contract { get; set; }
    public DbSet<ContractResolution> ContractResolution { get; set; }
}
