/*
 * Backs a diverter edit page that reads action and diverterid from the request. On load it builds
 * province header rows and exposes them through DataDiverterItem.Gwta. GwtPrivnce filters
 * provinces by the current user's department. GetOpOptions groups every channel by its channel
 * group to render a group dropdown, preselecting the group that matches a given id. Both methods
 * return HTML fragments for the page to embed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Dao;
using Common;
using Model;
using System.Text;

public partial class GwDiverterUpdate : PageBase<SysUser>
{
    protected GwDiverter Diverter = new GwDiverter();

    public string Action
    {
        get
        {
            return AppContext.GetString("action");
        }
    }

    public int DiverterID
    {
        get
        {
            // Read from the request on every access rather than cached.
            return AppContext.GetInt("diverterid");
        }
    }

    //导流规则项内容
    public object DataDiverterItem
    {
        get;
        set;
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        // The anonymous object's Gwta property holds the province rows, built once per load.
        DataDiverterItem = new { Gwta = GwtPrivnce() };
    }

    /// <summary>
    /// 获取通道组OpID的Options
    /// </summary>
    /// <param name="opId"></param>
    /// <returns></returns>
    public string GetOpOptions(int opId)
    {
        StringBuilder sbText = new StringBuilder();
        GwOpDao opDao = new GwOpDao();
        GwOpGroupDao opGroupDao = new GwOpGroupDao();
        int totleRec = 0;
        List<GwOp> opList = opDao.LoadInfoList("", "", 2, out totleRec, 1, 999);  //不管拥有多少页通道只全部取出来
        sbText.AppendFormat("<option value=\"\" > --选择通道组--</option>", 0);
        // Channels are bucketed by OpGroupID, so each group yields exactly one option no matter
        // how many channels it holds.
        Dictionary<int, List<GwOp>> itemDics = new Dictionary<int, List<GwOp>>();
        foreach (GwOp opItem in opList)
        {
            List<GwOp> itemTemp;
            if (itemDics.TryGetValue(opItem.OpGroupID, out itemTemp))
            {
                itemTemp.Add(opItem);
            }
            else
            {
                itemTemp = new List<GwOp>();
                itemTemp.Add(opItem);
                itemDics[opItem.OpGroupID] = itemTemp;
            }
        }

        foreach (int itemKey in itemDics.Keys)
        {
            List<GwOp> itemOpList = itemDics[itemKey];

            // An opId of 0 leaves every group unselected, so the leading placeholder option is the
            // one shown.
            if (opId != 0)
            {
                // A group is selected when opId equals the group id or appears among its channel
                // ids. Example: group 5 holding channels 12 and 14 gives ";12;14;", and opId 14
                // finds ";14;", so group 5 is selected. The semicolons on both sides stop 4 from
                // matching inside 14.
                string itemIds = ";" + string.Join(";", itemOpList.Select(i => i.OpID.ToString()).ToArray()) + ";";
                if (opId.ToString().Trim() == itemKey.ToString().Trim() || (";" + opId.ToString() + ";").IndexOf(";" + itemKey.ToString().Trim() + ";") > -1 ||
                    itemIds.IndexOf(";" + opId.ToString() + ";") > -1)
                {
                    // The group name comes from a separate GwOpGroupDao lookup for each group and
                    // is inserted without HTML encoding.
                    sbText.AppendFormat("<option value=\"{0}\" selected>{1}</option>", itemKey, opGroupDao.GetGroupInfo(itemKey).GroupName);
                    continue;
                }
            }
            sbText.AppendFormat("<option value=\"{0}\">{1}</option>", itemKey, opGroupDao.GetGroupInfo(itemKey).GroupName);
        }

        return sbText.ToString();
    }

    /// <summary>
    /// 获取地区定向值
    /// </summary>
    /// <returns></returns>
    public string GwtPrivnce()
    {
        string innerString = "";

        WUProvinceDao wuDao = new WUProvinceDao();
        IList<WUProvince> wuInfo = wuDao.LoadInfoList();

        using (Dao.GwDeptDao Deptdao = new GwDeptDao())
        {
            // The current user's department is looked up once, before the province loop.
            GwDept Deptitem = Deptdao.GetDeptInfo(AppContext.Dept);

            foreach (WUProvince wuItem in wuInfo)
            {
                // DeptType 9 lists every province; any other type lists only provinces whose
                // Province equals AppContext.Province.
                if (Deptitem.DeptType == 9)
                { //管理员则全部显示
                    innerString +=
                        "<tr >" +
                       "<th></th>" +
                       "<th class=\"\">省份:" + wuItem.ProvinceName + "</th>" +
                       "<th></th>" +
                       "<th></th>" +
                       "</tr>";
                }
                else
                { //不是管理员则按权限显示
                    if (wuItem.Province == AppContext.Province)
                    {
                        innerString +=
                            "<tr >" +
                           "<th></th>" +
                           "<th class=\"\">省份:" + wuItem.ProvinceName + "</th>" +
                           "<th></th>" +
                           "<th></th>" +
                           "</tr>";
                    }
                }
            }
        }

        return innerString;
    }
}
