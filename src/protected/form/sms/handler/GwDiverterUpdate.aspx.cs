/*
 * Prepares the diverter-rule edit page on first load. For action "edit" it loads the rule and its
 * items and serializes the items to JSON for the page; any other non-null action starts a blank
 * rule. Both paths check a right that throws on failure. Two helper methods render the channel
 * dropdown options and the province checkboxes.
 */
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
/// <summary>
/// GwDiverterUpdate 分流规则编辑
/// </summary>
public partial class GwDiverterUpdate : PageBase<SysUser>, IRequiresSessionState
{
    #region 页面控件属性
    public GwDiverter Diverter { get; set; }

    /// <summary>
    /// Holds the JSON for the page: the rule's Content at first, replaced by the serialized item
    /// list when the rule has items.
    /// </summary>
    public string DataDiverterItem { set; get; }

    private string _action = "";
    public string Action { get => _action; set => _action = value; }

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
            return;
        // A request without an action leaves Diverter null and runs no right check.
        Action = Request["action"];
        if (Action == null)
        {
            return;
        }

        if (Action == "edit")
        {
            CheckRight("1062", FailedOperation.ThrowException);
            using (var diverterDao = new GwDiverterDao())
            {
                var diverterID = Request["DiverterID"];

                Diverter = diverterDao.GetEntity(diverterID);

                DataDiverterItem = Diverter.Content;


                List<GwDiverterItem> items = diverterDao.LoadItemList(diverterID);
                List<GwDiverterItem> itemNew = new List<GwDiverterItem>();
                // With no items, DataDiverterItem keeps the Content value set above.
                if (items == null || items.Count == 0)
                {
                    return;
                }
                foreach (var item in items)
                {
                    // Each item is copied field by field, except Province: its comma-separated
                    // text becomes a JSON array string, e.g. "A,B" becomes ["A","B"], and an empty
                    // value becomes [""].
                    GwDiverterItem gwItem = new GwDiverterItem
                    {
                        Mode = item.Mode,
                        Keywords = item.Keywords,
                        SmMinLength = item.SmMinLength,
                        SmMaxLength = item.SmMaxLength,
                        Segments = item.Segments,
                        ExtNoMode = item.ExtNoMode,
                        Province = JsonConvert.SerializeObject(item.Province.Split(',')),
                        CMOPID = item.CMOPID,
                        CUOPID = item.CUOPID,
                        CTOPID = item.CTOPID,
                        CMExtNo = item.CMExtNo,
                        CUExtNo = item.CUExtNo,
                        CTExtNo = item.CTExtNo,
                        CMExtParams = item.CMExtParams,
                        CTExtParams = item.CTExtParams,
                        CUExtParams = item.CUExtParams
                    };

                    itemNew.Add(gwItem);
                }


                string itemsJson = JsonConvert.SerializeObject(itemNew);

                if (string.IsNullOrEmpty(itemsJson))
                {
                    return;
                }
                DataDiverterItem = itemsJson;
            }
        }
        else
        {
            // Any action other than edit starts from an empty rule and requires right 106.
            Diverter = new GwDiverter();
            CheckRight("106", FailedOperation.ThrowException);
        }
    }

    #region Controller
    /// <summary>
    /// Options begin with NA (value 0) marked selected; disabled channels are skipped, and the
    /// channel whose OpID equals opId is marked selected as well. An empty channel list returns a
    /// single placeholder option instead.
    /// </summary>
    public string GetOpOptions(int opId)
    {
        using (var opDao = new GwOpDao())
        {
            List<GwOp> gwOps = opDao.LoadInfoList();
            StringBuilder sb = new StringBuilder();
            if (gwOps.Count == 0)
            {
                return "<option value=''>无通道信息</option>";
            }
            else
            {
                sb.AppendFormat("<option value=\"{0}\" selected>{1}</option>", 0, "NA");

                foreach (GwOp gw in gwOps)
                {
                    if (gw.OpStatus == (int)opSetEnum.disable)
                    {
                        continue;
                    }
                    if (opId == gw.OpID)
                    {
                        sb.AppendFormat("<option value=\"{0}\" selected>{0}-{1}</option>", gw.OpID, HttpUtility.HtmlEncode(gw.OpName));
                    }
                    else
                    {
                        sb.AppendFormat("<option value=\"{0}\">{0}-{1}</option>", gw.OpID, HttpUtility.HtmlEncode(gw.OpName));
                    }
                }
            }
            return sb.ToString();
        }
    }
    /// <summary>
    /// Writes one checkbox per province from the mobile area list, with a line break after the 10th
    /// and 20th boxes (Number 9 and 19, counted from 0). An empty list returns plain text rather
    /// than markup.
    /// </summary>
    public string GwtPrivnce()
    {
        using (var mobileAreaDao = new GwMobileAreaDao())
        {
            List<GwMobileArea> gwAreaList = mobileAreaDao.GetMobileAreaList();
            StringBuilder sb = new StringBuilder();
            if (gwAreaList.Count == 0)
            {
                return "无地区信息请查看省份号段";
            }
            else
            {

                int Number = 0;
                foreach (GwMobileArea gw in gwAreaList)
                {
                    sb.AppendFormat("<input type=\"checkbox\" class=\"icheck-me\" value=\"{0}\" name=\"provinceData\" />{0}", gw.Province);
                    if (Number == 9 || Number == 19)
                    {
                        sb.AppendFormat("<br/>");
                    }
                    Number++;
                }

            }
            return sb.ToString();
        }
    }
    #endregion
}
