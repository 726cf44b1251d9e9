/*
 * Entity Framework Core context exposing the Users set, with options supplied by dependency
 * injection.
 */
using Microsoft.EntityFrameworkCore;
using QAMARI.Models;

namespace QAMARI.DAL
{
    public class QamariContext:DbContext
    {
        public QamariContext(DbContextOptions<QamariContext> options) : base(options)
        {
        }

        public DbSet<User> Users { get; set; }
    }
}
