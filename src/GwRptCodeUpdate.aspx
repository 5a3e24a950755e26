<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwRptCodeUpdate.aspx.cs"
    Inherits="GwRptCodeUpdate" Culture="auto" UICulture="auto"%>
<form id="form1" method="post" action="GwRptCodeUpdate.aspx">
    
    <%if(Action=="edit"){ %>
    <input type="hidden" name="action" value="editDeal" id="action" />
    <%} else{%>
    <input type="hidden" name="action" value="addDeal" id="action" />
    <%} %>
    <div class="editCanvas"> 
    
    <div class="ibox-title">
          <h5>
                 <%if(Action=="edit"){ %>修改<%} else{%>添加<%} %>集群CODE<span class="form-must-color">*</span>
            <%if(Action=="edit"){ %><%= CurrentCode.OldCode%>
                    <input type="hidden" name="OldCode" id="OldCode" maxlength="50" value="<%= CurrentCode.OldCode%>" />
                    <% } else{%>
                    <input type="input" name="OldCode" id="OldCode" maxlength="50" />
                      <% } %>                       
           </h5>
        </div>               
       <div class="ibox-content"> 
             <div class="row">   
                <div class="panel-body">
                  <div class="form-group">                                
                        <label class="col-sm-4 control-label">New Code<span class="form-must-color">*</span>:</label>
                        <div class="col-sm-6">                          
                            <input type="text" name="NewCode" value="<%= CurrentCode.NewCode%>" id="NewCode" class="form-control" maxlength="50"  />                            
                        </div>
                    </div> 
                    
                    <div class="form-group">                                
                        <label class="col-sm-4 control-label">备注:</label>
                        <div class="col-sm-6">                          
                            <input type="text" name="Remark" value="<%= CurrentCode.Remark%>" id="Remark" class="form-control" maxlength="50"/>                            
                        </div>
                    </div> 
                    
                 </div>
              </div>      
          </div>                
        </div>          
        <div class="modal-footer">
            <button type="button" class="btn btn-sm btn-default" data-dismiss="modal"><i class="fa fa-ban"></i>&nbsp;关闭</button>
            <button type="submit" class="btn btn-sm btn-primary btn-save-Code-UpdateDeal"><i class="fa fa-save"></i>&nbsp;提交</button>
        </div></div> 
