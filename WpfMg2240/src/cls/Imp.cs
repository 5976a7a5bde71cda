/*
 * Declares two interfaces whose methods take a command, password or data string.
 */
namespace WpfMg2240.cls
{
    public interface IMasterLogin
    {
        bool getUserInfo(string cmd);

        void loginMaster(string pws);
    }
    public interface IModifyUserInfo
    {
        void backData(string str);
    }
}
