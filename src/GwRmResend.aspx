<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwRmResend.aspx.cs" Inherits="GwRmResend" %>

<!DOCTYPE html>

<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">

    <title>梓信通SMSGW-THREE重发数据查询</title>
    <meta name="description" content="">
    <meta name="viewport" content="width=device-width">
    <link href="Css/bootstrap.min.css" rel="stylesheet">
    <link href="Css/font-awesome.min.css" rel="stylesheet">
    <link href="Css/adminex.css" rel="stylesheet">
    <link href="Css/mystyle.css" rel="stylesheet">    
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
    <script src="Js/Common.js"></script> 
    
</head>
<body class="page-header-fixed" >
 
  <section id="main-content">
			<section class="wrapper">
			<div class="breadcrumb">
				
			</div>
			<div class="row">
				<div class="col-lg-12">
					
					<section class="panel">
                        <header class="panel-heading">
                          <span>重发数据</span>
                        </header>
                        <div class="panel-body">
						 <div class="form-inline panel-search">
						    <div class="form-group">
							    <div class="input-group">
								    <span class="input-group-addon"><i
									    class="fa fa-calendar"></i></span> <input type="text"
									    name="search_begintime"
									    class="form-control action-date-timepicker"
									    data-date-format="yyyy-mm-dd HH:ii" placeholder="开始时间"
									    size="100" value="<%=DateTime.Today.ToString("yyyy-MM-dd")%>">
							    </div>
						    </div> 
						    <div class="form-group">
							    <div class="input-group">
								    <span class="input-group-addon"><i class="fa fa-calendar"></i></span>
								    <input type="text" name="search_endtime" class="form-control action-date-timepicker"
									    data-date-format="yyyy-mm-dd HH:ii" placeholder="结束时间"
									    size="100">
							    </div>
						    </div>
						    <div class="form-group">
							    <div class="input-group"><span class="input-group-addon"> SPID:</span><input type="text" name="search_spid" class="form-control" placeholder="SPID"/></div>
						    </div>
						    <div class="form-group">
							    <div class="input-group"><span class="input-group-addon">PHONE:</span><input   type="text" name="search_phone" class="form-control" placeholder="PHONE"/></div>
						    </div>
							<button type="button" class="btn btn-success action-request" id="btnSearch">
								<i class="fa fa-search"></i> 查询
							</button>
						
							<button type="button" class="btn btn-success action-export" id="btnExport">
								<i class="fa fa-file-excel-o"></i> 导出
							</button>
							<button type="button" class="btn btn-success action-repush" id="btnRepush">
								 重推
							</button>
					    </div>
                            <div class="adv-table">
							<div class="dataTables_wrapper" id="dynamic-table_wrapper">
								<table class="display table table-bordered table-striped table-hover dataTable no-footer"
									id="tableRemgList" aria-describedby="dynamic-table_info">
									<thead class="bg-primary">
										<tr class="header">
											<th style="width: 40px"><input type='checkbox'
												name='checkAll' id='checkAll' /></th>											
		                                    <th >SPID</th>
		                                    <th>ServiceID</th>
		                                    <th>Dest Phone</th>
		                                    <th>SmsContent</th>
		                                    <th>SP Action</th>
		                                    <th>Return Time</th>
		                                    <th>AP Action</th>
		                                    <th>AP Reason</th>
		                                    <th>AP转发/转发失败</th>
										</tr>
									</thead>
									<tbody id="divShow"></tbody>
								</table>
								<!-- 查询分页 -->
								<div class="row">
									<div class="col-sm-8">
										<div class="dataTables_info"
											id="dynamic-table_info" role="alert" aria-live="polite"
											aria-relevant="all"></div>
									</div>
									<div class="col-sm-4">
										<div class="dataTables_paginate paging_simple_numbers"
											id="remg_table_paginate">
											<table>
												<tr class="pandding">
													<td class="tdwidth">
														<div class="col-md-6 input-group">
															<span class="input-group-addon  bg-primary">跳转</span> <input
																type="text" id="exact_every_page_count"
																class="form-control" />
														</div>
													</td>
													<td class="tdwidth0"><a class="btn btn-primary input-group"
														href="##" id='btngo'>GO</a></td>
													<td>
														<div class="dataTables_paginate paging_simple_numbers"
															id="dynamic-table_paginate">
															<ul class="pagination" id="paging"></ul>
														</div>
													</td>
												</tr>
											</table>
										</div>
									</div>
								</div>

							</div>
						</div>
                        </div>
                      </section>
                  
				</div>
			</div>
		</section>
		</section>
    <script src="Js/bootstrap.min.js"></script>

<script src="Js/bootstrap-datepicker.js"></script>
<script src="Js/Common.Paging.js"></script>
<script src="Js/gwrrequentrequest.js"></script>
 <script src="Js/adminex.js"></script>
</body>
</html>
