-- 启动所需的数据：管理员（admin / admin123，MD5 存储）、权限菜单、当前设置、网关的三个接入点
INSERT INTO SYS_USER (ACCOUNT, PASSWORD, IS_ENCRYPTION) VALUES ('admin', md5('admin123'), 1);

INSERT INTO SYS_MENU (MENU_ID, MENU_NAME, PARENT_ID) VALUES
    (104, '用户管理', 0), (1041, '添加用户', 104), (1042, '修改用户', 104), (1044, '删除用户', 104),
    (1031, '添加透传码号', 103), (1032, '修改透传码号', 103), (1034, '删除透传码号', 103),
    (106, '导流规则', 0), (1062, '修改导流规则', 106), (1064, '删除导流规则', 106),
    (107, '消息统计', 0), (108, '终端转移', 0), (109, '号段管理', 0),
    (3021, '账号充值', 302), (3022, '账号充值日志', 302), (3023, '编辑账号', 302), (3024, '删除账号', 302),
    (305, '签名与内容报备', 0),
    (306, '上行路由', 0), (3061, '添加上行路由', 306), (3062, '修改上行路由', 306), (3063, '删除上行路由', 306),
    (404, '操作日志', 0), (502, '利润统计', 0);

INSERT INTO SYS_USER_MENU (USER_ID, MENU_ID) SELECT 1, MENU_ID FROM SYS_MENU;

INSERT INTO GW_SETTING (SMS_PROFILE) VALUES ('{"MTURL":"http://127.0.0.1:8090/mt"}');

INSERT INTO GW_AP (AP_ID, AP_NAME, AP_PORT) VALUES
    (230000, 'HTTP接入点', 8801), (230001, 'CMPP接入点', 7890), (230002, 'HTTP接入点2', 8802);
