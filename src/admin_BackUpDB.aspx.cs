/*
 * Super-admin page that backs up the site database to a .bak file under the web root and restores
 * it from a chosen file. Page_Load turns away anyone who is not a super admin. Backup reads the
 * database name from the configured connection string through GetDbName and builds the target path
 * from the folder and name boxes. It rejects any path that IsInsideFolder places outside the site
 * root, creates the file, then runs BACKUP DATABASE with the path as a parameter. Restore connects
 * to master with the server, user and password typed on the form and runs offline, restore and
 * online statements in one batch.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MelneNex.Web.Admin;
using MelneNex.Common;

public partial class Admin_BackUpDB : MelneNex.Web.Admin.Admin
{
	protected void Page_Load(object sender, EventArgs e)
	{
		if(!admin.CheckSuperAdmin())
		{
			WriteLog("View",MelneNex.Common.Language.GetAdminMsg("Log/Access","0"),"BackUpDB");
			WriteRightErrMsg();
		}   
	}

	//备份数据库
	protected void Btn_BackUp_Click(object sender, EventArgs e)
	{		
			// Backup runs only for a nonempty name, and ".bak" is appended, so "site" becomes
			// "site.bak".
			if(BackUpName.Text!="" && BackUpName.Text!=null)
			{
				FileIO fio = new FileIO();
				string DBName=BackUpName.Text+".bak";
				string DBDir=BackUpDir.Text;
				string connstr=System.Configuration.ConfigurationManager.ConnectionStrings["MelnenexConnectionString"].ConnectionString;			
			
				//数据备份语句
				string saveDataBaseInformation = "backup database [" + GetDbName(connstr) + "] to disk = @BackupFile";				

				// GetTruePath receives a root-relative path, e.g. folder Backup and name site give
				// \Backup\site.bak.
				string backupPath = fio.GetTruePath("\\"+DBDir+"\\"+ DBName);
				if(!IsInsideFolder(backupPath, fio.GetTruePath("\\")))
				{
					this.lblbackup.Text=MelneNex.Common.Language.GetAdminMsg("Common/ParamErr");
					return;
				}

				//连接数据库
				SqlConnection conn = new SqlConnection(connstr);

				//如果备份文件已存在
				if(fio.FileExists(backupPath))
					this.lblbackup.Text=MelneNex.Common.Language.GetAdminMsg("DataBaseBak/FileExists");
				else
				{
					//创建文件
					try
					{
                
						// The empty file is created before SQL Server writes to it; any error here
						// goes to the label and the backup is skipped.
						fio.CreateFile(backupPath);
			
					}
					catch (Exception er)
					{
						this.lblbackup.Text=er.Message.ToString();
						return;
					}

					//执行备份
					try
					{
						conn.Open();
						SqlCommand myCmd = new SqlCommand(saveDataBaseInformation , conn);
						myCmd.Parameters.AddWithValue("@BackupFile", backupPath);
						myCmd.ExecuteNonQuery();	   
						lblbackup.Text="<font color=red>"+MelneNex.Common.Language.Get("Common/Success")+"</font>";
					}
					catch (Exception er)
					{
						this.lblbackup.Text=er.Message.ToString();
					}
				}
		}
		else
			this.lblbackup.Text=MelneNex.Common.Language.GetAdminMsg("DataBaseBak/FileNameEmpty");
	}

	//还原数据库
	protected void Btn_RestoreDB_Click(object sender, EventArgs e)
	{
		string backupfilename = RestoreDBName.Text;
		if(backupfilename!="" && backupfilename!=null)
		{		


			//连接数据库
			string connstr=System.Configuration.ConfigurationManager.ConnectionStrings["MelnenexConnectionString"].ConnectionString;
			string dbName=GetDbName(connstr);            
			
			//创建SQL语句
			string strsql = "Alter Database [" + dbName + "] Set Offline with Rollback immediate;";
			strsql += "restore database [" + dbName + "] from disk = @BackupFile ";
			strsql += "Alter Database [" + dbName + "] Set OnLine With rollback Immediate;";

			try
			{	
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
				builder.DataSource = this.R_DBSource.Text;
				// The batch runs against master because the target database is taken offline
				// during it.
				builder.InitialCatalog = "master";
				builder.UserID = this.R_DBUser.Text;
				builder.Password = this.R_DBPassword.Text;
				string conntxt = builder.ConnectionString;
				SqlConnection myConn = new SqlConnection(conntxt);
				myConn.Open();
				SqlCommand myCmd = new SqlCommand(strsql , myConn);
				// The file name box is resolved with Server.MapPath, so it is read relative to the
				// site.
				myCmd.Parameters.AddWithValue("@BackupFile", this.Server.MapPath(backupfilename).ToString());
				myCmd.ExecuteNonQuery();
				lblRestore.Text =MelneNex.Common.Language.Get("Common/Success");
			}
			catch(Exception er)
			{
				lblRestore.Text =MelneNex.Common.Language.Get("Common/Fail",er.Message.ToString());
			}
		}	
		else
		{
			this.lblRestore.Text=MelneNex.Common.Language.GetAdminMsg("DataBaseBak/FileNameEmpty");
		}
	}

	/// <summary>
	/// Both paths go through GetFullPath so ".." segments are resolved. The root gets a trailing
	/// separator so a sibling such as C:\site2 does not count as inside C:\site. Case is ignored.
	/// </summary>
	private static bool IsInsideFolder(string path, string folder)
	{
		string full = Path.GetFullPath(path);
		string root = Path.GetFullPath(folder);
		if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
			root += Path.DirectorySeparatorChar;
		return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
	}

	//获取数据库名
	protected string GetDbName(string Connstring)
	{
		// Returns the value of the second semicolon-separated entry, so "Data Source=srv;Initial
		// Catalog=Shop;..." yields Shop; the database name must sit in that position.
		string[] strs=Connstring.Split(';');
		string str=strs[1];
		string[] strs1=str.Split('=');
		string dbName=strs1[1];
		return dbName;
	}
}
