/*
 * Exposes contracts and their resolution records to Entity Framework Core as two queryable,
 * savable table sets.
 */
using Microsoft.EntityFrameworkCore;
using birzha_contracts.Models;

public class MvcContractContext : DbContext
{
    public MvcContractContext(DbContextOptions<MvcContractContext> options)
        : base(options)
    {
    }

    public DbSet<Contract> Contract { get; set; }
    public DbSet<ContractResolution> ContractResolution { get; set; }
}
