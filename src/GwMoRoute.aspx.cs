/*
 * Code-behind for a page that edits one gateway account and offers drop-down lists of channels and
 * accounts. Page_Load first checks right 306. It then either loads the account named by the spid
 * parameter or builds a new one prefilled with default values, and it loads the channel list into
 * OpList. The markup calls the two option generators. Each builds option HTML and marks as
 * selected the entry equal to SelectedOPID or SelectedSpID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dao;
using Model;

public partial class _GwMoRoute : PageBase<SysUser>
{
    public Model.GwSp GwSp { get; protected set; }

    public string SpID
    {
        get { return AppContext.GetString("spid"); }
    }

    private List<Model.GwOp> OpList;

    public string SelectedOPID { get; set; }

    public string SelectedSpID { get; set; }

    protected void Page_Load(object sender, EventArgs e)
    {
        CheckRight("306", Common.FailedOperation.WarnAndStop);
        using (GwSpDao dao = new GwSpDao())
        {

            // With no spid the page is in create mode. The defaults below prefill the form, and
            // the access code comes from GwSpDao.GetNextAccessCode.
            if (!string.IsNullOrEmpty(SpID))
            {
                GwSp = dao.Get(SpID);
            }
            else
            {
                GwSp = new Model.GwSp();
                GwSp.Price = 40;
                GwSp.FeeLongLength = 67;

                GwSp.FeeShortLength = 70;
                GwSp.MaxConnCount = 1;
                GwSp.Threshold = 30;
                GwSp.MCPM = 10;
                GwSp.Status = 1;
                GwSp.BlackMode = 1;
                GwSp.DiverterID = 0;
                GwSp.Password = "123456";
                GwSp.AccessCode = dao.GetNextAccessCode();
                GwSp.ClientIp = "0.0.0.0";
                GwSp.ForceSignFlag = 0;
                GwSp.ForceSign = "";
            }
        }

        using (GwOpDao dao = new GwOpDao())
        {
            OpList = dao.LoadInfoList();
        }
    }


    /// <summary>
    /// 获取通道列表
    /// </summary>
    /// <returns></returns>
    protected string GenerateOPIDOptions()
    {
        StringBuilder options = new StringBuilder();
        // This method reads OpList, so it must run after Page_Load. Channels not allowed for this
        // user under right 306 are skipped, so the list can hold only the placeholder even when
        // OpList is not empty.
        if (OpList.Count == 0)
        {
            options.Append("<option value=\"\">暂无通道</option>");
        }
        else
        {
            options.Append("<option value=\"\">请选择通道</option>");
            foreach (Model.GwOp op in OpList)
            {
                if (this.AppContext.ContainsTargetID("306", op.OpID.ToString()))
                {
                    options.AppendFormat("<option value=\"{0}\" {2}>{0}-{1}</option>", op.OpID, System.Web.HttpUtility.HtmlEncode(op.OpName), op.OpID.ToString() == SelectedOPID ? "selected" : "");
                }
            }
        }
        return options.ToString();
    }

    /// <summary>
    /// 获取帐号列表
    /// </summary>
    /// <returns></returns>
    protected string GenerateSpIDOptions()
    {
        StringBuilder options = new StringBuilder();
        using (GwSpDao dao = new GwSpDao())
        {
            List<Model.GwSp> spList = dao.LoadInfoList("", "", "");
            if (spList.Count == 0)
            {
                options.Append("<option value=\"\">暂无帐号</option>");
            }
            else
            {
                options.Append("<option value=\"\">请选择帐号</option>");
                foreach (Model.GwSp sp in spList)
                {
                    // This check does not depend on sp, so either every account is listed or none
                    // is.
                    if (this.AppContext.HasRight("306"))
                    {
                        // The option value is SpID and the text is ClientID-SpID. Placeholder {3}
                        // adds selected when SpID equals SelectedSpID.
                        options.AppendFormat("<option value=\"{0}\" {3}>{1}-{2}</option>", sp.SpID, sp.ClientID, sp.SpID, sp.SpID == SelectedSpID ? "selected" : "");
                    }
                }
            }
            return options.ToString();
        }
    }
}
