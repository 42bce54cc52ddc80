-- Database structure of the Privileged Account Manager (version 4.0.122).
-- Run by the setup tool's database page and by the service on an empty database.
CREATE TABLE [dbo].[Settings] ([version] int NOT NULL)
GO
INSERT INTO [dbo].[Settings] ([version]) VALUES (4)
GO
CREATE TABLE [dbo].[pam_settings] ([setting_id] int IDENTITY(1,1) NOT NULL, [setting_name] nvarchar(100) NOT NULL, [setting_value] nvarchar(100) NOT NULL)
GO
INSERT INTO [dbo].[pam_settings] ([setting_name], [setting_value]) VALUES (N'PAMVersion', N'4.0.122')
GO
CREATE TABLE [dbo].[folders] ([folder_guid] nvarchar(36) NOT NULL PRIMARY KEY, [folder_name] nvarchar(256) NOT NULL, [folder_parentguid] nvarchar(36) NULL,
    [folder_ad_enable] bit NOT NULL, [folder_ad_guid] nvarchar(36) NULL, [folder_roleinher] bit NOT NULL, [folder_roles_guid] nvarchar(256) NULL,
    [folder_update_guid] bit NOT NULL, [folder_chek_behavior] int NOT NULL, [folder_chek_duration] int NOT NULL, [folder_undock_enable] bit NOT NULL,
    [folder_undock_duration] int NOT NULL, [folder_pass_guid] nvarchar(36) NULL, [folder_manage_guid] nvarchar(36) NULL, [folder_schedule_guid] nvarchar(36) NULL,
    [folder_workflow_guid] nvarchar(36) NULL, [folder_passthrough_guid] nvarchar(36) NULL)
GO
CREATE TABLE [dbo].[accounts] ([account_guid] nvarchar(36) NOT NULL PRIMARY KEY, [account_name] nvarchar(256) NOT NULL, [account_type] nvarchar(36) NOT NULL,
    [account_parentid] nvarchar(36) NULL, [account_checkout] bit NOT NULL, [account_manager] nvarchar(256) NULL, [account_description] nvarchar(max) NULL,
    [account_roleinher] bit NOT NULL, [account_roles_guid] nvarchar(256) NULL, [account_update_guid] bit NOT NULL, [account_chek_behavior] int NOT NULL,
    [account_chek_duration] int NOT NULL, [account_undock_enable] bit NOT NULL, [account_undock_duration] int NOT NULL, [account_pass_guid] nvarchar(36) NULL,
    [account_manage_guid] nvarchar(36) NULL, [account_schedule_guid] nvarchar(36) NULL, [account_workflow_guid] nvarchar(36) NULL,
    [account_passthrough_guid] nvarchar(36) NULL, [account_password] nvarchar(max) NULL, [account_encrypt] bit NULL, [account_userco] nvarchar(256) NULL,
    [account_usercotime] datetime NULL)
GO
CREATE TABLE [dbo].[acp] ([acp_guid] nvarchar(36) NOT NULL PRIMARY KEY, [acp_protectedstring] bit NOT NULL, [acp_changetime] bigint NOT NULL,
    [acp_daytochange] int NOT NULL, [acp_type] int NOT NULL)
GO
CREATE TABLE [dbo].[roles] ([role_guid] nvarchar(36) NOT NULL PRIMARY KEY, [role_name] nvarchar(256) NOT NULL, [role_description] nvarchar(max) NULL,
    [role_type] int NOT NULL, [role_parentid] nvarchar(36) NULL)
GO
INSERT INTO [dbo].[roles] ([role_guid], [role_name], [role_description], [role_type]) VALUES (N'1d6a3c52-0f00-4c1e-9a51-000000000005', N'Account Administrators', N'Manage everything', 5)
INSERT INTO [dbo].[roles] ([role_guid], [role_name], [role_description], [role_type]) VALUES (N'1d6a3c52-0f00-4c1e-9a51-000000000004', N'Account Managers', N'Manage folders and accounts', 4)
INSERT INTO [dbo].[roles] ([role_guid], [role_name], [role_description], [role_type]) VALUES (N'1d6a3c52-0f00-4c1e-9a51-000000000003', N'Account Operators', N'Check passwords out and in', 3)
INSERT INTO [dbo].[roles] ([role_guid], [role_name], [role_description], [role_type]) VALUES (N'1d6a3c52-0f00-4c1e-9a51-000000000002', N'Report Viewers', N'View the reports', 2)
GO
CREATE TABLE [dbo].[trustees] ([user_sid] nvarchar(256) NOT NULL, [trustee_name] nvarchar(256) NOT NULL, [user_type] bit NOT NULL,
    [trustee_roleguid] nvarchar(36) NULL, [trustee_description] nvarchar(max) NULL)
GO
CREATE TABLE [dbo].[password_settings] ([options_guid] nvarchar(36) NOT NULL PRIMARY KEY, [options_name] nvarchar(256) NOT NULL, [options_length] int NOT NULL,
    [options_time] bigint NOT NULL, [options_startusymb] bit NOT NULL, [options_startlsymb] bit NOT NULL, [options_startnsymb] bit NOT NULL,
    [options_startspsymb] bit NOT NULL, [options_middleusymb] bit NOT NULL, [options_middlelsymb] bit NOT NULL, [options_middlensymb] bit NOT NULL,
    [options_middlespsymb] bit NOT NULL, [options_endusymb] bit NOT NULL, [options_endlsymb] bit NOT NULL, [options_endnsymb] bit NOT NULL,
    [options_endspsymb] bit NOT NULL, [options_minus] int NOT NULL, [options_minls] int NOT NULL, [options_minns] int NOT NULL, [options_minsps] int NOT NULL)
GO
CREATE TABLE [dbo].[managed_systems] ([system_guid] nvarchar(36) NOT NULL PRIMARY KEY, [system_name] nvarchar(256) NOT NULL,
    [system_parentguid] nvarchar(36) NOT NULL, [system_description] nvarchar(max) NULL)
GO
CREATE TABLE [dbo].[audit] ([audit_id] int IDENTITY(1,1) NOT NULL, [object_guid] nvarchar(36) NULL, [timestamp] datetime NOT NULL, [username] nvarchar(256) NULL,
    [description] nvarchar(max) NULL, [success] bit NOT NULL, [reason] nvarchar(max) NULL, [state] int NOT NULL)
GO
CREATE TABLE [dbo].[tasks] ([task_object] nvarchar(36) NOT NULL, [task_type] int NOT NULL, [task_state] int NOT NULL, [task_time] datetime NOT NULL,
    [task_attempts] int NOT NULL)
GO
CREATE TABLE [dbo].[process_container] ([container_order] int IDENTITY(1,1) NOT NULL, [container_id] nvarchar(256) NULL, [container_parentid] nvarchar(256) NULL,
    [container_name] nvarchar(256) NULL, [container_type] int NOT NULL, [process_status] int NOT NULL, [process_description] nvarchar(max) NULL,
    [process_id] nvarchar(5) NOT NULL, [container_currentver] int NULL)
GO
