/*
 * User lookup, creation, update and phone normalization, as called by the IVR notification
 * handler.
 */
using QAMARI.Models;

namespace QAMARI.Interfaces
{
    public interface IUserService
    {

        Task<User> CreateUserByPhone(string phone);
        User? GetUserByPhone(string phone);
        Task UpdateUser(User user);
        string getPhone249(string phoneNumber);
    }
}
