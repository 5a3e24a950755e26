/*
 * Reads the gateway setting row with the highest SETTING_ID. An empty GW_SETTING table makes
 * dt.Rows[0] throw IndexOutOfRangeException.
 */
using System.Data;
using Model;

namespace Dao
{
    public class GwSettingDao : DaoBase
    {
        /// <summary>
        /// 当前设置（编号最大的一行）
        /// </summary>
        public GwSetting GetCurrentSetting()
        {
            DataTable dt = Query("SELECT SETTING_ID, SMS_PROFILE FROM GW_SETTING ORDER BY SETTING_ID DESC LIMIT 1");
            return new GwSetting { SettingID = (int)dt.Rows[0]["SETTING_ID"], SmsProfile = dt.Rows[0]["SMS_PROFILE"] as string };
        }
    }
}
