/*
 * Finds, adds and updates User rows through the injected QamariContext, saving each change at
 * once, and normalizes phone numbers to a form that starts with 249.
 */
using QAMARI.DAL;
using QAMARI.Interfaces;
using QAMARI.Models;

namespace QAMARI.Services
{
    public class UserService : IUserService
    {
        private readonly QamariContext _context;
        public UserService(QamariContext context)
        {
            _context = context;
        }

        public async Task<User> CreateUserByPhone(string phone)
        {
            User user = new User { Phone = phone };
            _context.Users.Add(user);
            await _context.SaveChangesAsync();
            return user;
        }

        public User? GetUserByPhone(string phone)
        {
            // Returns null when no row matches, and the first row found when several share the
            // phone.
            return _context.Users.FirstOrDefault(u => u.Phone == phone);
        }

        public async Task UpdateUser(User user)
        {
            _context.Users.Update(user);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Trims spaces, a leading '+' and one leading "00". For example, "0912345678" loses its
        /// zero and becomes "249912345678", while "00249912345678" is returned as "249912345678".
        /// </summary>
        public string getPhone249(string phoneNumber)
        {
            string phone = phoneNumber.Trim().TrimStart('+');
            if (phone.StartsWith("00"))
                phone = phone.Substring(2);
            return phone.StartsWith("249") ? phone : "249" + phone.TrimStart('0');
        }
    }
}
