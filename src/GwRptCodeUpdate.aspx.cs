/*
 * Code-behind for adding, editing and deleting report code mappings, each an old code paired with
 * a new code and a remark. On first load, Page_Load reads the action parameter and checks the
 * right that action needs. It then saves a submitted form, loads a code for editing, deletes one
 * or several codes, or prepares an empty code for the add form. Saves and deletes answer with a
 * script that shows an alert and then goes to GwRptCode.aspx or back to the previous page. They
 * end the response there.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dao;

public partial class GwRptCodeUpdate : PageBase<Model.SysUser>
{

    public RptCode CurrentCode { get; set; }

    public string Action { get; set; }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Postbacks do nothing here; all work is driven by the action value on a fresh request.
        if (IsPostBack)
            return;

        this.Action = Request["action"];
        if (this.Action == "addDeal")//保存添加代码
        {
            CheckRight("1031", Common.FailedOperation.WarnAndStop);

            SaveAddForm();
        }
        else if (this.Action == "editDeal")//保存修改
        {
            CheckRight("1032", Common.FailedOperation.WarnAndStop);

            SaveEditForm();
        }
        else if (this.Action == "edit")//编辑
        {
            CheckRight("1032", Common.FailedOperation.WarnAndStop);

            using (GwRptCodeDao dao = new GwRptCodeDao())
            {
                // CurrentCode is looked up by the old code, and it is what the edit form shows.
                string code = Request["OldCode"];
                //当前代码
                this.CurrentCode = dao.GetRptCode(code);
            }
        }
        else if (Action == "del")
        {
            CheckRight("1034", Common.FailedOperation.WarnAndStop);
            using (GwRptCodeDao dao = new GwRptCodeDao())
            {
                string code = Request["OldCode"];
                if (dao.DeleteCode(code))
                {
                    Response.Write("<script type='text/javascript'>alert('删除成功！');location.href='GwRptCode.aspx';</script>");
                    Response.End();
                }
                else
                {
                    Response.Write("<script type='text/javascript'>alert('删除失败！');location.href='GwRptCode.aspx';</script>");
                    Response.End();
                }
            }
        }
        else if (Action == "delSelect")
        {
            CheckRight("1034", Common.FailedOperation.WarnAndStop);
            using (GwRptCodeDao dao = new GwRptCodeDao())
            {
                // OldCode holds a comma-separated list with empty entries dropped, so "A01,,B02,"
                // yields two codes.
                string[] codes = Request["OldCode"].Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                bool isSuc = true;
                // Deletion continues after a failure, so the remaining codes are still removed. A
                // single failure is enough to report the whole batch as failed.
                foreach(string code in codes)
                {
                    if (!dao.DeleteCode(code))
                    {
                        isSuc = false;
                    }
                }
                if (isSuc)
                {
                    Response.Write("<script type='text/javascript'>alert('删除成功！');location.href='GwRptCode.aspx';</script>");
                    Response.End();
                }
                else
                {
                    Response.Write("<script type='text/javascript'>alert('删除失败！');location.href='GwRptCode.aspx';</script>");
                    Response.End();
                }
            }
        }
        else
        {
            // Any other or missing action shows the add form. It therefore needs the add right
            // 1031 and starts from an empty RptCode.
            CheckRight("1031", Common.FailedOperation.WarnAndStop);

            this.CurrentCode = new RptCode();
        }
    }


    //添加代码表单的保存
    protected void SaveAddForm()
    {
        RptCode newCode = new RptCode();

        newCode.OldCode = Request["OldCode"];
        newCode.NewCode = Request["NewCode"];
        newCode.Remark = Request["Remark"];
        using (GwRptCodeDao dao = new GwRptCodeDao())
        {

            // Both codes must have at least three characters. Response.End stops the request here,
            // so AddCode is only reached when this holds.
            if (string.IsNullOrEmpty(newCode.OldCode) || newCode.OldCode.Length < 3 || string.IsNullOrEmpty(newCode.NewCode) || newCode.NewCode.Length < 3)
            {
                Response.Write("<script type='text/javascript'>alert('新旧代码不能少于3位！');history.go(-1);</script>");
                Response.End();
            }
            // On failure, history.go(-1) returns to the form so the entries can be corrected. On
            // success the page goes back to the list.
            if (dao.AddCode(newCode))
            {
                Response.Write("<script type='text/javascript'>alert('添加成功！');location.href='GwRptCode.aspx';</script>");
                Response.End();
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('添加失败！');history.go(-1);</script>");
                Response.End();
            }
        }
    }

    //编辑代码提交表单时，将表单内容进行保存
    protected void SaveEditForm()
    {

       RptCode newCode = new RptCode();

       newCode.OldCode = Request["OldCode"];
       newCode.NewCode = Request["NewCode"];
       newCode.Remark = Request["Remark"];

        using (GwRptCodeDao dao = new GwRptCodeDao())
        {
            //对表单内容进行保存，如果失败，提示；
            if (dao.UpdateCode(newCode))
            {
                Response.Write("<script type='text/javascript'>alert('修改成功！');location.href='GwRptCode.aspx';</script>;");
                Response.End();
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('修改失败！');history.go(-1);</script>");
                Response.End();
            }
        }
    }

}
