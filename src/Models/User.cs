/*
 * Stores one user's key, phone number and an on/off status flag.
 */
namespace QAMARI.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Phone { get; set; } = string.Empty;
        public bool Status { get; set; }
    }
}
