// A stand-in for the sign-in client, which is an outside service and not part of this project.
// It only lets ConfigController run: it signs in the user of this machine.
namespace TatsuzinClient.LoginInfo
{
    public class TccapLifLoginInfo
    {
        public TccapLifLoginInfo(string ApplicationName)
        {
        }

        public TccapLifLoginUser GetUserInfo()
        {
            TccapLifLoginUser LoginUser = new TccapLifLoginUser();
            LoginUser.UserKeyName = System.Environment.UserName;
            return LoginUser;
        }
    }

    public class TccapLifLoginUser
    {
        public string UserKeyName { get; set; }
    }
}
