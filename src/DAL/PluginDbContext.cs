using System.IO;
using Microsoft.EntityFrameworkCore;
using Resto.Front.Api.SelmeLix.DAL.Models;

namespace Resto.Front.Api.SelmeLix.DAL;
/// <summary>
/// The plug-in's local store: a SQLite file beside the plug-in's assembly. The schema is created
/// on first use.
/// </summary>
internal class PluginDbContext : DbContext
{
    private static readonly string DbPath = Path.Combine(Path.GetDirectoryName(typeof(PluginDbContext).Assembly.Location), "SelmeLix.db");

    public PluginDbContext()
    {
        Database.EnsureCreated();
    }

    public DbSet<Transation> Transations { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseSqlite($"Data Source={DbPath}");
    }
}
