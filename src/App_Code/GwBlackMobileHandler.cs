/*
 * Manages blacklist pools and the mobile numbers stored in them. Requests are dispatched on the
 * "action" parameter to handlers that validate input, call GwBlackPoolDao, and return a message, a
 * data object or HTML table rows. Most handlers share the _GwBlackPoolDao field, while the list
 * loaders and SaveMobileSegment create their own dao. The bulk import reads an uploaded .txt file
 * or the entries of a .zip. It filters each token by a mobile-number pattern and by sets of known
 * and already-seen numbers, then writes DataTable batches through the dao, flushing every million
 * new rows. Validation failures are reported by throwing exceptions that carry user-facing
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using System.IO;
using System.Diagnostics;
using com.seldevan.smgw.common;

/// <summary>
/// 黑名单池及号码管理
/// </summary>
public class GwBlackMobileHandler : PageHandler<SysUser>
{
    /// <summary>
    /// Dao shared by the pool and number handlers for the life of this handler instance.
    /// </summary>
    GwBlackPoolDao _GwBlackPoolDao = new GwBlackPoolDao();
    HashSet<long> Map = new HashSet<long>();

    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        // The case labels must match the client's strings exactly, spelling included
        // ("truntateBlackMobile", "saveMobileSegMent"). "txtimportBlackMobile" is routed to
        // ZipImportBlackMobile, which accepts both .txt and .zip.
        switch (action)
        {
            case "saveMobileSegMent":
                return SaveMobileSegment(context);
            case "getMobileSegment":
                return GetMobileSegment(context);
            case "loadGwBlackPool":
                return LoadGwBlackPool(context);
            case "getGwBlackPool":
                return GetGwBlackPool(context);
            case "save":
                return Save(context);
            case "truntateBlackMobile":
                return TruncateBlackMobile(context);
            case "update":
                return Update(context);
            case "deletePool":
                return DeletePool(context);
            case "loadGwBlackMobile":
                return LoadGwBlackMobile(context);
            case "addGwBlackMobile":
                return AddGwBlackMobile(context);
            case "deleteMobile":
                return DeleteMobile(context);
            case "txtimportBlackMobile":
                return ZipImportBlackMobile(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }
    #region
    /// <summary>
    /// 保存号段
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult SaveMobileSegment(PageContext<SysUser> context)
    {
        int pid = context.GetInt("pid");
        string mobileData = context.GetString("mobileData");
        // Only negative ids are rejected; a pid of 0 passes on to the update.
        if (pid < 0)
        {
            throw new ArgumentException("参数PoolID获取失败");
        }
        if (string.IsNullOrEmpty(mobileData))
        {
            throw new ArgumentException("请填写号段");
        }
        // The segment text passes through SegmentHelper.Filter before storage. If the update
        // returns false, the handler returns a failure result instead of throwing.
        if (new GwBlackPoolDao().UpdateMobileSegment(new GwBlackPool() { PoolID = pid, MobileSegMent = SegmentHelper.Filter(mobileData) }))
        {
            return new JsonPageResult(true, "号段修改成功");
        }
        return new JsonPageResult(false, "添加号段失败");
    }
    /// <summary>
    /// 获取号段
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult GetMobileSegment(PageContext<SysUser> context)
    {
        return new JsonPageResult(true, new GwBlackPoolDao().GetGwBlackPool(context.GetInt("pid")));
    }
    /// <summary>
    /// 获取响应列表
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult LoadGwBlackPool(PageContext<SysUser> context)
    {
        string poolName = context.GetString("poolName");
        int count = 0;
        int pageIndex = context.GetInt("pageIndex", 1);
        int pageSize = context.GetInt("pageSize", 20);
        string responseHtml = "";
        using (GwBlackPoolDao dao = new GwBlackPoolDao())
        {
            // count receives the total number of matching pools, which is returned with the HTML
            // for paging.
            List<GwBlackPool> list = dao.LoadInfoList(poolName, out count, pageIndex, pageSize);
            if (list != null && list.Count > 0)
            {
                foreach (GwBlackPool infoVo in list)
                {
                    // The pool name is HTML-encoded because it is free text. BlackPoolID is a
                    // number and is written as-is.
                    responseHtml += "<tr ><td>" + HttpUtility.HtmlEncode(infoVo.PoolName) + "</td><td>" + infoVo.BlackPoolID + "</td>";
                    responseHtml += "<td>";
                    // Every row gets query, segment and import buttons, each carrying the PoolID
                    // in data-id.
                    responseHtml += string.Format("<a class=\"btn btn-xs btn-primary btn-poolmobile\" href=\"javascript:;\" data-id=\"{0}\">", infoVo.PoolID);
                    responseHtml += "&nbsp;查询</a>&nbsp;";
                    responseHtml += string.Format("<a class=\"btn btn-xs btn-primary btn-mobile-segment\" href=\"javascript:;\" data-id=\"{0}\">", infoVo.PoolID);
                    responseHtml += "<i class=\"fa fa-edit\"></i>&nbsp;黑名单号段</a>&nbsp;";
                    responseHtml += string.Format("<a class=\"action-txtimportBlack btn btn-info btn-xs \" href=\"javascript:;\" data-id=\"{0}\" data-name=\"{1}\">", infoVo.PoolID, HttpUtility.HtmlEncode(infoVo.PoolName));
                    responseHtml += "&nbsp;黑名单导入</a>&nbsp;";
                    // Edit and delete buttons are rendered only for pools with a positive PoolID.
                    // A pool with id 0 shows only the three buttons above.
                    if (infoVo.PoolID > 0)
                    {
                        responseHtml += string.Format("<a class=\"action-modal-edit btn btn-success btn-xs \" href=\"javascript:;\" data-id=\"{0}\">", infoVo.PoolID);
                        responseHtml += "<i class='fa fa-edit'></i>&nbsp;编辑";
                        responseHtml += "</a>&nbsp;";

                        responseHtml += string.Format("<a class=\"action-delete btnbtn btn btn-default btn-xs\" href=\"javascript:;\" data-id=\"{0}\">", infoVo.PoolID);
                        responseHtml += "<i class='fa fa-trash'></i>&nbsp;删除";
                        responseHtml += "</a>&nbsp;";
                    }
                    responseHtml += "</td>";
                    responseHtml += "</tr>";
                }

            }
            else
            {
                // The colspan of 3 matches the name, id and action columns of a data row.
                responseHtml += "<tr><td colspan=\"3\" style=\"text-align: center;\">暂无信息</td></tr>";
            }
        }

        return new JsonPageResult(true, new Tuple<string, int>(responseHtml, count));
    }
    /// <summary>
    /// 新增 黑名单库
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult Save(PageContext<SysUser> context)
    {
        string poolName = context.GetString("poolName");
        if (string.IsNullOrEmpty(poolName))
        {
            throw new ArgumentException("黑名单池名称不能为空！");
        }
        // A duplicate name is rejected before Add is called, so the dao never sees a second pool
        // with the same name.
        if (_GwBlackPoolDao.IsPoolNameExists(poolName))
        {
            throw new ArgumentException("黑名单池名称已存在！");
        }
        _GwBlackPoolDao.Add(new GwBlackPool()
        {
            PoolName = poolName
        });

        return new JsonPageResult(true, "创建黑名单池成功！");
    }
    private JsonPageResult Update(PageContext<SysUser> context)
    {
        int poolID = context.GetInt("poolID");
        string poolName = context.GetString("poolName");
        if (string.IsNullOrEmpty(poolName))
        {
            throw new ArgumentException("黑名单池名称不能为空！");
        }
        // Unlike Save, this check also passes the poolID along with the new name.
        if (_GwBlackPoolDao.IsPoolNameExists(poolName, poolID))
        {
            throw new ArgumentException("黑名单池名称已存在！");
        }
        _GwBlackPoolDao.Update(new GwBlackPool()
        {
            PoolID = poolID,
            PoolName = poolName
        });
        return new JsonPageResult(true, "修改黑名单池成功！");
    }
    private JsonPageResult DeletePool(PageContext<SysUser> context)
    {
        int poolID = context.GetInt("poolID");
        // A pool still referenced by channel configuration cannot be deleted. The request throws
        // before DeletePool is reached.
        if (_GwBlackPoolDao.IsUsedByGwOp(poolID))
        {
            throw new Exception("通道信息配置中正在使用该黑名单池，不能删除！");
        }
        _GwBlackPoolDao.DeletePool(poolID);
        return new JsonPageResult(true, "删除黑名单池成功！");
    }

    /// <summary>
    /// 清除号码
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult TruncateBlackMobile(PageContext<SysUser> context)
    {
        // No pool id is read. The dao call takes no argument, and the message reports that all
        // blacklist numbers were cleared.
        _GwBlackPoolDao.TruncateBlackMobile();
        return new JsonPageResult(true, "清除全部黑名单号码成功！");
    }

    /// <summary>
    /// 获取黑名单池信息
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult GetGwBlackPool(PageContext<SysUser> context)
    {
        int poolID = context.GetInt("poolID");
        return new JsonPageResult(true, _GwBlackPoolDao.GetGwBlackPool(poolID));
    }

    /// <summary>
    /// 获取响应列表
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult LoadGwBlackMobile(PageContext<SysUser> context)
    {
        // The pool filter is passed through even when empty, but a mobile value is required before
        // any query runs.
        string blackpool = context.GetString("blackpool");
        string mobile = context.GetString("mobile");
        if (string.IsNullOrEmpty(mobile))
        {
            throw new ArgumentException("手机号码不能为空！");
        }
        string responseHtml = "";
        using (GwBlackPoolDao dao = new GwBlackPoolDao())
        {
            List<GwBlackPool> list = dao.LoadInfoList(blackpool, mobile);
            if (list != null && list.Count > 0)
            {
                foreach (GwBlackPool infoVo in list)
                {
                    // The mobile number and pool name are HTML-encoded. ModifyTime is written with
                    // its default string form.
                    responseHtml += "<tr ><td>" + HttpUtility.HtmlEncode(infoVo.Mobile) + "</td><td>" + HttpUtility.HtmlEncode(infoVo.PoolName) + "</td><td>" + infoVo.ModifyTime + "</td>";
                    responseHtml += "<td>";
                    // The delete button carries the pool id in data-id and the encoded number in
                    // an attribute spelled data-moblie. Renaming that attribute changes what the
                    // page receives.
                    responseHtml += string.Format("<a class=\"action-mobile-delete btnbtn btn btn-default btn-xs\" href=\"javascript:;\" data-id=\"{0}\" data-moblie=\"{1}\">", infoVo.BlackPoolID, HttpUtility.HtmlEncode(infoVo.Mobile));
                    responseHtml += "<i class='fa fa-trash'></i>&nbsp;删除";
                    responseHtml += "</a>";
                    responseHtml += "</td>";
                    responseHtml += "</tr>";
                }
            }
            else
            {
                // The colspan of 4 matches the mobile, pool, time and action columns.
                responseHtml += "<tr><td colspan=\"4\" style=\"text-align: center;\">暂无信息</td></tr>";
            }
        }
        // Returns an object with an html field only and no count, unlike LoadGwBlackPool's paged
        // tuple.
        return new JsonPageResult(true, new { html = responseHtml });
    }

    private JsonPageResult AddGwBlackMobile(PageContext<SysUser> context)
    {
        string blackpool = context.GetString("blackpool");
        if (string.IsNullOrEmpty(blackpool) && blackpool != "-1")
        {
            throw new ArgumentException("黑名单池不能为空！");
        }
        string mobile = context.GetString("mobile");
        if (string.IsNullOrEmpty(mobile))
        {
            throw new ArgumentException("手机号码不能为空！");
        }
        else
        {
            // Convert.ToInt32 throws a FormatException for a non-numeric pool value. When
            // CanAddMobile returns false, the request stops with an "already exists" error before
            // AddMobile runs.
            if (!_GwBlackPoolDao.CanAddMobile(Convert.ToInt32(blackpool), mobile))
                throw new Exception("黑名单号码已存在！");
        }
        _GwBlackPoolDao.AddMobile(Convert.ToInt32(blackpool), mobile);

        return new JsonPageResult(true, "新增黑名单号码成功！");
    }
    private JsonPageResult DeleteMobile(PageContext<SysUser> context)
    {
        // The pool id is read from "poolID", not from "blackpool" as in AddGwBlackMobile.
        int blackpool = context.GetInt("poolID");
        string mobile = context.GetString("mobile");
        _GwBlackPoolDao.DeleteMobile(blackpool, mobile);
        return new JsonPageResult(true, "删除黑名单号码成功！");
    }

    private JsonPageResult ZipImportBlackMobile(PageContext<SysUser> context)
    {
        // Times the whole import, including parsing and database writes. The elapsed milliseconds
        // go into the result message.
        Stopwatch sw = new Stopwatch();
        sw.Start();
        HttpPostedFile file = context.Files["certPath"];
        if (file == null || file.FileName == "")
            throw new Exception("请选择要导入的zip文件,并检查文件大小！");
        string filetype = Path.GetExtension(file.FileName);
        // The extension comparison ignores case, so "LIST.TXT" and "a.Zip" are both accepted.
        if (!filetype.Equals(".zip", StringComparison.OrdinalIgnoreCase) && !filetype.Equals(".txt", StringComparison.OrdinalIgnoreCase))
            throw new Exception("导入文件格式不正确，只允许导入zip或txt文件!");
        // The limit is 1024 * 1024 * 100 = 104,857,600 bytes of posted content.
        if (file.ContentLength > 1024 * 1024 * 100)
            throw new Exception("文件上传不能超过100M，请检查文件大小，是否有写权限！");

        //黑名单池
        string blackpool = context.GetString("ablackpool");
        if (string.IsNullOrEmpty(blackpool))
        {
            throw new Exception("请选择黑名单池！");
        }

        //检查是否有
        var stream_List = new List<Stream>();
        // A .txt upload contributes its input stream directly. For a .zip, ZipUtils.Decompression
        // adds its streams to the same list.
        if (filetype.Equals(".txt", StringComparison.OrdinalIgnoreCase))
        {
            stream_List.Add(file.InputStream);
        }
        else if (filetype.Equals(".zip", StringComparison.OrdinalIgnoreCase))
        {
            ZipUtils.Decompression(file.InputStream, ref stream_List);
        }
        //已经存在的黑名单，千万级捽量大概100M
        HashSet<string> existsSet = _GwBlackPoolDao.GetBlackPoolMobile(Convert.ToInt32(blackpool));
        //临时出现的黑名单
        HashSet<string> tempSet = new HashSet<string>();
        // Each row sets only MOBILE. The three default-valued columns added below fill pool id,
        // timestamp and a deleted flag of 0 in every new row automatically.
        DataTable dt = new DataTable("GW_BLACKPOOL_MOBILE");
        dt.Columns.Add("MOBILE", typeof(string));
        DateTime _dtime = DateTime.Now;
        //一下三列为默认固定列
        DataColumn PoolIDcolumn = new System.Data.DataColumn("BLACKPOOL_ID", typeof(int));
        DataColumn modifytimecol = new System.Data.DataColumn("MODIFY_TIME", typeof(DateTime));
        DataColumn isDeletedcol = new System.Data.DataColumn("IS_DELETED", typeof(int));
        PoolIDcolumn.DefaultValue = blackpool;
        // Every row from every batch shares this one timestamp. The final SaveDataTable call also
        // logs it, while mid-stream flushes log DateTime.Now instead.
        modifytimecol.DefaultValue = _dtime;
        isDeletedcol.DefaultValue = 0;
        dt.Columns.Add(PoolIDcolumn);
        dt.Columns.Add(modifytimecol);
        dt.Columns.Add(isDeletedcol);
        StringBuilder errorBuilder = new StringBuilder();
        // Accumulates the rows already flushed inside ProcessStream. Rows still held in dt are
        // added by the final SaveDataTable call.
        int count = 0;
        foreach (Stream stream in stream_List)
        {
            // Rewinds each stream so reading starts at its first byte, wherever decompression or
            // the upload left the position.
            stream.Seek(0, SeekOrigin.Begin);
            count += ProcessStream(existsSet, tempSet, dt, errorBuilder, stream);
        }
        // Writes whatever remains in dt. Example: one file with 2,500,000 new numbers is flushed
        // twice inside ProcessStream (count 2,000,000), and this call adds the last 500,000, for
        // 2,500,000.
        count = SaveDataTable(dt, _dtime, count);
        sw.Stop();
        string _msg = "数量：" + count + "个，耗时：" + sw.ElapsedMilliseconds + "ms";
        // The invalid tokens are appended to the message, each followed by a semicolon.
        if (errorBuilder.Length > 0)
            _msg += ",错误号码包含：" + errorBuilder.ToString();
        return new JsonPageResult(true, new { status = "全局黑名单导入成功！", html = _msg });
    }

    private int SaveDataTable(DataTable dt, DateTime dtime, int count)
    {
        // With no rows nothing is written, and the count comes back unchanged.
        if (dt != null && dt.Rows.Count > 0) //执行批量插入
        {
            try
            {
                // Import runs before AddEventLog. If Import throws, the event log is skipped, the
                // count is not increased, and the error is rethrown with only its message text.
                _GwBlackPoolDao.Import(dt);
                _GwBlackPoolDao.AddEventLog(dtime);
                count += dt.Rows.Count;
            }
            catch (Exception ex)
            {
                throw new Exception("写入数据出错：" + ex.Message);
            }
        }
        return count;
    }

    private int ProcessStream(HashSet<string> existsSet, HashSet<string> tempSet, DataTable dt, StringBuilder errorBuilder, Stream stream)
    {
        int count = 0;
        // Disposing the reader also closes the underlying stream. Encoding.Default decodes with
        // the system's default code page.
        using (StreamReader reader = new StreamReader(stream, Encoding.Default))
        {
            // A valid entry has exactly 11 digits, starting with 1 and then one of 3, 4, 5, 7 or
            // 8. For example, "13912345678" is accepted, while "16612345678" fails on its second
            // digit and goes to the error list.
            Regex regex = new Regex(@"^1[34578]\d{9}$");
            // Counts rows added since the last flush. It is local to this call, so rows left in dt
            // by an earlier stream do not count toward the next flush.
            int num = 0;
            while (!reader.EndOfStream)
            {
                string line;
                try
                {
                    line = reader.ReadLine();
                }
                catch (Exception)
                {
                    throw new Exception("读取文件出错，手机号码请换行！");
                }
                if (!string.IsNullOrEmpty(line))
                {
                    string[] mobiles;
                    try
                    {
                        // The separators include the full-width semicolon and comma, and empty
                        // pieces are dropped. For example, "13800000000，,13900000000" yields two
                        // tokens.
                        mobiles = line.Split(new char[] { '\r', '\n', ',', ';', ' ', '|', '；', '，' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    catch (Exception)
                    {
                        throw new Exception("分割手机号码出错！");
                    }
                    foreach (string n in mobiles)
                    {
                        string trimStr = n.Trim();
                        if (!regex.IsMatch(trimStr))
                        {
                            errorBuilder.AppendFormat("{0};", trimStr);
                        }
                        else if (!existsSet.Contains(trimStr) && !tempSet.Contains(trimStr))
                        {
                            num++;
                            DataRow dr = dt.NewRow();
                            dr["MOBILE"] = trimStr;
                            dt.Rows.Add(dr);
                            // Recording the number here means a repeat later in the same file, or
                            // in another stream of the same upload, is skipped.
                            tempSet.Add(trimStr);
                        }
                        // At one million new rows the batch is written. dt.Clear removes the rows
                        // but keeps the columns and their default values, so filling can continue
                        // straight away.
                        if (num == 1000000)
                        {
                            count = SaveDataTable(dt, DateTime.Now, count);
                            num = 0;
                            dt.Clear();
                        }
                    }
                }
            }
        }
        // Returns only the rows written by flushes in this call. Rows still in dt are left for the
        // caller to save.
        return count;
    }

    private JsonPageResult TxtImportBlackMobile(PageContext<SysUser> context)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        HttpPostedFile file = context.Files["certPath"];
        if (file == null)
            throw new Exception("未选择文件或上传文件超过10M！");
        else if (file.FileName == "")
            throw new Exception("请选择要导入的txt文件！");
        string filetype = Path.GetExtension(file.FileName);

        if (!filetype.Equals(".txt") && !filetype.Equals(".TXT"))
            throw new Exception("导入文件格式不正确，只允许导入txt文件!");
        if (file.ContentLength > 1024 * 1024 * 10)
            throw new Exception("文件上传不能超过10M，请检查文件大小，是否有写权限！");
        //黑名单池
        string blackpool = context.GetString("ablackpool");
        if (string.IsNullOrEmpty(blackpool))
        {
            throw new Exception("请选择黑名单池！");
        }
        //已经存在的黑名单，千万级捽量大概100M
        HashSet<string> existsSet = _GwBlackPoolDao.GetBlackPoolMobile(Convert.ToInt32(blackpool));
        //临时出现的黑名单
        HashSet<string> tempSet = new HashSet<string>();
        DataTable dt = new DataTable("GW_BLACKPOOL_MOBILE");
        dt.Columns.Add("MOBILE", typeof(string));
        DateTime _dtime = DateTime.Now;
        DateTime _datetime = Convert.ToDateTime(_dtime.ToString("yyyy-MM-dd HH:mm:ss"));
        //一下三列为默认固定列
        DataColumn PoolIDcolumn = new System.Data.DataColumn("BLACKPOOL_ID", typeof(int));
        DataColumn modifytimecol = new System.Data.DataColumn("MODIFY_TIME", typeof(DateTime));
        DataColumn isDeletedcol = new System.Data.DataColumn("IS_DELETED", typeof(int));
        PoolIDcolumn.DefaultValue = blackpool;
        modifytimecol.DefaultValue = _datetime;
        isDeletedcol.DefaultValue = 0;
        dt.Columns.Add(PoolIDcolumn);
        dt.Columns.Add(modifytimecol);
        dt.Columns.Add(isDeletedcol);
        StringBuilder errorBuilder = new StringBuilder();
        using (StreamReader reader = new StreamReader(file.InputStream, Encoding.Default))
        {
            Regex regex = new Regex(@"^1[34578]\d{9}$");
            string fileContent = reader.ReadToEnd();
            if (!string.IsNullOrEmpty(fileContent))
            {
                string[] mobiles = fileContent.Split(new char[] { '\r', '\n', ',', ';', ' ', '|' },
                    StringSplitOptions.RemoveEmptyEntries);
                foreach (string n in mobiles)
                {
                    string trimStr = n.Trim();
                    if (!regex.IsMatch(trimStr))
                    {
                        errorBuilder.AppendFormat("{0};", trimStr);
                    }
                    //查询已存在
                    else if (!existsSet.Contains(trimStr) && !tempSet.Contains(trimStr))
                    {
                        DataRow dr = dt.NewRow();
                        dr["MOBILE"] = trimStr;
                        dt.Rows.Add(dr);
                        tempSet.Add(trimStr);
                    }
                }
            }
        }
        int count = 0;
        if (dt != null && dt.Rows.Count > 0) //执行批量插入
        {
            try
            {
                count = _GwBlackPoolDao.Import(dt, _datetime);
            }
            catch (Exception ex)
            {
                throw new Exception("写入数据出错：" + ex.Message);
            }
        }
        sw.Stop();
        string _msg = "数量：" + count + "个，耗时：" + sw.ElapsedMilliseconds + "ms";
        if (errorBuilder.Length > 0)
            _msg += ",错误号码包含：" + errorBuilder.ToString();
        return new JsonPageResult(true, new { status = "全局黑名单导入成功！", html = _msg });
    }


    #endregion


}
