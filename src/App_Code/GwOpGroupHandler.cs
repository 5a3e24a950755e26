/*
 * Serves channel-group actions chosen by the action parameter: getGroup reads one group, delete
 * removes one, and save validates the name and JSON weight array before adding or updating through
 * the shared GwOpGroupDao. Validation failures are thrown as ArgumentExceptions, not returned as a
 * false result.
 */
using System;
using System.Linq;
using System.Text;
using Common;
using Model;
using Newtonsoft.Json.Linq;
using Dao;
using Newtonsoft.Json;

public class GwOpGroupHandler : PageHandler<SysUser>
{
    GwOpGroupDao _Dao = new GwOpGroupDao();
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        // Any other action, including a missing one, falls through to the exception after the
        // switch.
        switch (action)
        {
            case "delete":
                return Delete(context);
            case "save":
                return Save(context);
            case "getGroup":
                return GetGroup(context);
        }
        throw new Exception("Invalid Action=" + action);
    }
    private JsonPageResult GetGroup(PageContext<SysUser> context)
    {
        int groupid = context.GetInt("groupid");
        return new JsonPageResult(true, _Dao.GetGroup(groupid));
    }
    private JsonPageResult Delete(PageContext<SysUser> context)
    {
        int groupID = context.GetInt("groupID");
        _Dao.Delete(groupID);
        return new JsonPageResult(true, "通道组删除成功！");
    }
    private JsonPageResult Save(PageContext<SysUser> context)
    {
        int groupID = context.GetInt("groupID");
        string groupName = context.GetString("groupName");
        string groupData = context.GetString("groupData");
        if (string.IsNullOrEmpty(groupName))
        {
            throw new ArgumentException("通道组名称不能为空！");         
        }
        JArray opitems = null;
        // Malformed JSON is swallowed here so the null check below reports it with the same
        // message as empty data.
        try { opitems = JsonConvert.DeserializeObject<JArray>(groupData); } catch (JsonException) { }
        if (string.IsNullOrEmpty(groupData)||opitems==null)
        {
            throw new ArgumentException("通道数据异常，请重新设置！");
        }
        foreach (var item in opitems)
        {
            // Each weight must lie in 0..10 inclusive, so [0, 3, 0] passes and [11] fails.
            if (item.Value<int>("weight") < 0 || item.Value<int>("weight") > 10)
            {
                throw new ArgumentException("每个通道权重范围必须在0-10之间！");
            }
        }
        // [0, 0] passes the range check but sums to 0 and is rejected here.
        if (opitems.Sum((c)=>c.Value<int>("weight")) == 0)
        {
            throw new ArgumentException("通道权重不能全部为0！");
        }
        if (_Dao.IsGroupNameExists(groupID,groupName))
        {
            throw new ArgumentException("通道组名称重复，请重新输入！");
        }
        // A positive groupID updates that group; zero or less adds a new one.
        if (groupID > 0)
        {
            _Dao.Update(groupID, groupName, groupData);
        }
        else
        {
            _Dao.Add(groupName, groupData);
        }
        return new JsonPageResult(true, "通道组保存成功！");
    }
}
