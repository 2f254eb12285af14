using DeviceHost;
using Lorvolin.Bus.Asx.Logic.AsDB;
using Lorvolin.Bus.Asx.Logic.DataModel.SettingDataModel;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>
    /// ADAccess.GetLDAPUser with the directory settings of the ASDB stand-in. Active Directory is a host this machine
    /// lacks: with the service on, the directory at 127.0.0.1 cannot be reached.
    /// </summary>
    public class ADAccessTests
    {
        /// <summary>
        /// Off gives ERR_MSG0 without contacting the directory; on gives ERR_MSG1 because nothing
        /// answers at 127.0.0.1. In both cases no user comes back.
        /// </summary>
        [Theory]
        [InlineData(false, ErrorMsgFlag.ERR_MSG0)]
        [InlineData(true, ErrorMsgFlag.ERR_MSG1)]
        public void GetLDAPUser_DirectoryServiceOffOrUnreachable_NoUser(bool directoryService, ErrorMsgFlag expected)
        {
            TestAsdb.Server.ADConnect = new ADConnectModel
            {
                DirectroryServiceFlag = directoryService,
                IPAddress = "127.0.0.1",
                Port = DeviceServer.FreePort().ToString(),
                BaseDN = "DC=example,DC=local"
            };
            int errorMsgFlag;
            Assert.Null(ADAccess.GetLDAPUser("taro", "secret", false, out errorMsgFlag));
            Assert.Equal((int)expected, errorMsgFlag);
        }
    }
}
