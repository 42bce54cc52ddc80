/*
 * A wizard page that collects SQL Server connection settings, checks them against a live server,
 * prepares the target database, and stores the settings in the registry. When the page becomes
 * active, SetActive takes the product name, target schema version and registry path from the
 * wizard. It then fills the fields from the registry or from install defaults. WizardNext runs a
 * fixed chain: CheckDatabaseSettingsIsCompleted, then TryConnection, and only on success
 * SaveUserSettings. TryConnection connects to master, finds or creates the database, builds its
 * structure and reconciles the Settings version. The shared field m_Result holds the last
 * message-box answer; it steers where WizardNext sends the user and whether the next SetActive
 * reloads the registry values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using EllaVanLib.ConfigureDBWizard;
using Microsoft.Win32;
using System.Security.Principal;
using System.Diagnostics;
using System.Data;
using EllaVanLib;

public sealed class DatabaseSetupPage : InternalWizardPage
{
  #region Public Constructor
  public DatabaseSetupPage()
  {
    InitializeComponent();
    // checkBoxUseSRS is built in its field initializer rather than in InitializeComponent, so it
    // must be added to Controls here or it never appears on the page.
    this.Controls.Add(this.checkBoxUseSRS);
  }
  #endregion

  #region Wizard settings (the runner's StepThreePage: this page under the vendor's name)
  /// <summary>
  /// Placed just under the Windows-authentication checkbox, which sits at y=182.
  /// </summary>
  public System.Windows.Forms.CheckBox checkBoxUseSRS = new System.Windows.Forms.CheckBox { Text = "Use SQL Server Reporting Services", Location = new System.Drawing.Point(198, 205), AutoSize = true };
  /// <summary>
  /// These setters are write-only, so the wizard can configure the page but cannot read these
  /// values back through them.
  /// </summary>
  public string IntegratedText { set { checkBoxConnectUsingWindows.Text = value; } }
  public bool ReportsIsUseVisible { set { checkBoxUseSRS.Visible = value; } }
  public bool ReportsIsUse { set { checkBoxUseSRS.Checked = value; } }
  public bool ServerEnabled { set { txtServerName.Enabled = value; } }
  public bool DBEnabled { set { txtDatabase.Enabled = value; } }
  /// <summary>
  /// Returns the raw text of the password box, as typed.
  /// </summary>
  public string Password { get { return txtPassword.Text; } }

  /// <summary>
  /// Hides the reporting checkbox together with label23, the instruction text at the top of the
  /// page.
  /// </summary>
  public void ReportsNotVisible()
  {
    checkBoxUseSRS.Visible = false;
    label23.Visible = false;
  }
  #endregion

  #region Private members
  private IContainer components;
  private System.Windows.Forms.ImageList imgBackReleased;
  private System.Windows.Forms.ImageList imgBackWhenHover;
  private System.Windows.Forms.Label label23;
  private System.Windows.Forms.TextBox txtPassword;
  private System.Windows.Forms.TextBox txtUsernameSQL;
  private System.Windows.Forms.TextBox txtDatabase;
  private System.Windows.Forms.TextBox txtServerName;
  private System.Windows.Forms.Label label22;
  private System.Windows.Forms.Label label21;
  private System.Windows.Forms.Label label20;
  private System.Windows.Forms.Label label19;
  private System.Windows.Forms.CheckBox checkBoxConnectUsingWindows;
  /// <summary>
  /// The answer from the last message box this page showed, or None when no answer is pending.
  /// TryConnection and ShowMessage set it; SetActive and WizardNext read it.
  /// </summary>
  private DialogResult m_Result;
  /// <summary>
  /// The schema version this product expects, copied from the wizard on every SetActive and
  /// compared with the Settings table.
  /// </summary>
  private int m_VersionDB;
  #endregion

  #region String Constants
  private string m_ProdName = String.Empty;
  /// <summary>
  /// The wizard's registry path as given; m_RegistryPath is derived from it in SetActive and serves
  /// as the default database name.
  /// </summary>
  private string m_RegistryPathToWrite = String.Empty;
  private string m_RegistryPath = String.Empty;
  #endregion

  #region Protected Methods
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (components != null)
        components.Dispose();
    }

    base.Dispose(disposing);
  }
  #endregion

  #region Private Methods
  /// <summary>
  /// Designer-style layout; the wizard events are hooked up at the end, so handlers only run after
  /// every control exists.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseSetupPage));
    this.imgBackWhenHover = new System.Windows.Forms.ImageList(this.components);
    this.imgBackReleased = new System.Windows.Forms.ImageList(this.components);
    this.label23 = new System.Windows.Forms.Label();
    this.txtPassword = new System.Windows.Forms.TextBox();
    this.txtUsernameSQL = new System.Windows.Forms.TextBox();
    this.txtDatabase = new System.Windows.Forms.TextBox();
    this.txtServerName = new System.Windows.Forms.TextBox();
    this.label22 = new System.Windows.Forms.Label();
    this.label21 = new System.Windows.Forms.Label();
    this.label20 = new System.Windows.Forms.Label();
    this.label19 = new System.Windows.Forms.Label();
    this.checkBoxConnectUsingWindows = new System.Windows.Forms.CheckBox();
    this.SuspendLayout();
    // 
    // imgBackWhenHover
    // 
    this.imgBackWhenHover.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgBackWhenHover.ImageStream")));
    this.imgBackWhenHover.TransparentColor = System.Drawing.Color.Transparent;
    this.imgBackWhenHover.Images.SetKeyName(0, "");
    this.imgBackWhenHover.Images.SetKeyName(1, "");
    this.imgBackWhenHover.Images.SetKeyName(2, "");
    this.imgBackWhenHover.Images.SetKeyName(3, "");
    this.imgBackWhenHover.Images.SetKeyName(4, "");
    this.imgBackWhenHover.Images.SetKeyName(5, "");
    this.imgBackWhenHover.Images.SetKeyName(6, "");
    //
    //imgBackReleased
    //
    this.imgBackReleased.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgBackReleased.ImageStream")));
    this.imgBackReleased.TransparentColor = System.Drawing.Color.Transparent;
    this.imgBackReleased.Images.SetKeyName(0, "");
    this.imgBackReleased.Images.SetKeyName(1, "");
    this.imgBackReleased.Images.SetKeyName(2, "");
    // label23
    // 
    this.label23.Location = new System.Drawing.Point(183, 8);
    this.label23.Name = "label23";
    this.label23.Size = new System.Drawing.Size(304, 33);
    this.label23.TabIndex = 25;
    this.label23.Text = "Specify the name of the Microsoft SQL Server instance which will be used to store" +
        " the EllaVan predefined reports.";
    // 
    // txtPassword
    // 
    this.txtPassword.Location = new System.Drawing.Point(259, 154);
    this.txtPassword.Name = "txtPassword";
    this.txtPassword.Size = new System.Drawing.Size(227, 20);
    this.txtPassword.TabIndex = 34;
    this.txtPassword.UseSystemPasswordChar = true;
    // 
    // txtUsernameSQL
    // 
    this.txtUsernameSQL.Location = new System.Drawing.Point(259, 126);
    this.txtUsernameSQL.Name = "txtUsernameSQL";
    this.txtUsernameSQL.Size = new System.Drawing.Size(226, 20);
    this.txtUsernameSQL.TabIndex = 32;
    // 
    // txtDatabase
    // 
    this.txtDatabase.Location = new System.Drawing.Point(258, 98);
    this.txtDatabase.Name = "txtDatabase";
    this.txtDatabase.Size = new System.Drawing.Size(227, 20);
    this.txtDatabase.TabIndex = 30;
    // 
    // txtServerName
    // 
    this.txtServerName.Location = new System.Drawing.Point(258, 70);
    this.txtServerName.Name = "txtServerName";
    this.txtServerName.Size = new System.Drawing.Size(227, 20);
    this.txtServerName.TabIndex = 28;
    // 
    // label22
    // 
    this.label22.AutoSize = true;
    this.label22.Location = new System.Drawing.Point(195, 157);
    this.label22.Name = "label22";
    this.label22.Size = new System.Drawing.Size(56, 13);
    this.label22.TabIndex = 33;
    this.label22.Text = "Password:";
    // 
    // label21
    // 
    this.label21.AutoSize = true;
    this.label21.Location = new System.Drawing.Point(193, 129);
    this.label21.Name = "label21";
    this.label21.Size = new System.Drawing.Size(58, 13);
    this.label21.TabIndex = 31;
    this.label21.Text = "Username:";
    // 
    // label20
    // 
    this.label20.AutoSize = true;
    this.label20.Location = new System.Drawing.Point(194, 101);
    this.label20.Name = "label20";
    this.label20.Size = new System.Drawing.Size(56, 13);
    this.label20.TabIndex = 29;
    this.label20.Text = "Database:";
    // 
    // label19
    // 
    this.label19.AutoSize = true;
    this.label19.Location = new System.Drawing.Point(183, 73);
    this.label19.Name = "label19";
    this.label19.Size = new System.Drawing.Size(70, 13);
    this.label19.TabIndex = 27;
    this.label19.Text = "Server name:";
    // 
    // checkBoxConnectUsingWindows
    // 
    this.checkBoxConnectUsingWindows.AutoSize = true;
    this.checkBoxConnectUsingWindows.Location = new System.Drawing.Point(198, 182);
    this.checkBoxConnectUsingWindows.Name = "checkBoxConnectUsingWindows";
    this.checkBoxConnectUsingWindows.Size = new System.Drawing.Size(141, 17);
    this.checkBoxConnectUsingWindows.TabIndex = 35;
    this.checkBoxConnectUsingWindows.Text = "Connect using Windows";
    this.checkBoxConnectUsingWindows.UseVisualStyleBackColor = true;
    this.checkBoxConnectUsingWindows.CheckedChanged += new System.EventHandler(this.cbConnectUsingWindows_CheckedChanged);
    // 
    // DBSetupWizardPage
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.Controls.Add(this.label23);
    this.Controls.Add(this.txtPassword);
    this.Controls.Add(this.txtUsernameSQL);
    this.Controls.Add(this.txtDatabase);
    this.Controls.Add(this.txtServerName);
    this.Controls.Add(this.label22);
    this.Controls.Add(this.label21);
    this.Controls.Add(this.label20);
    this.Controls.Add(this.label19);
    this.Controls.Add(this.checkBoxConnectUsingWindows);
    this.Name = "DBSetupWizardPage";
    this.Size = new System.Drawing.Size(497, 335);
    this.WizardBack += new EllaVanLib.ConfigureDBWizard.WizardPageEventHandler(this.DBSetupWizardPage_WizardBack);
    this.SetActive += new System.ComponentModel.CancelEventHandler(this.DBSetupWizardPage_SetActive);
    this.WizardNext += new EllaVanLib.ConfigureDBWizard.WizardPageEventHandler(this.DBSetupWizardPage_WizardNext);
    this.ResumeLayout(false);
    this.PerformLayout();

  }
  /// <summary>
  /// Runs on each activation, so the wizard-derived fields are refreshed every time the user
  /// arrives here, not just once.
  /// </summary>
  private void DBSetupWizardPage_SetActive(object sender, CancelEventArgs e)
  {
    SetWizardButtons(WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish);
    m_ProdName = GetWizard().ProdName;
    m_VersionDB = GetWizard().VersionDB;
    m_RegistryPathToWrite = GetWizard().m_RegistryPathToWrite;
    // Only the first substring match matters to the result text: a path containing "belvevexsetup"
    // becomes the same path with "belvevex" in its place; any other path is used unchanged.
    if (m_RegistryPathToWrite.Contains("belvevexsetup"))
    {
      m_RegistryPath = m_RegistryPathToWrite.Replace("belvevexsetup", "belvevex");
    }
    else
    {
      m_RegistryPath = m_RegistryPathToWrite;
    }
    if (Wizard.SelrbExisting)
    {
      // A non-None m_Result means the user came back after a message box. The typed values are
      // kept and the flag is cleared; otherwise the saved settings are reloaded from the registry.
      if (m_Result == DialogResult.None)
      {
        ShowConfigurationDBsettings();
      }
      else
      {
        m_Result = DialogResult.None;
      }
    }
    // After a successful fresh install the defaults point at the local Express instance. For
    // example, machine PC1 gives "PC1\SQLEXPRESS", with Windows authentication and no credentials.
    if (Wizard.SelrbInstall && GetWizard().InstallSuccess)
    {
      txtServerName.Text = Environment.MachineName + "\\" + "SQLEXPRESS";
      txtDatabase.Text = this.m_RegistryPath;
      txtUsernameSQL.Text = string.Empty;
      txtPassword.Text = string.Empty;
      checkBoxConnectUsingWindows.Checked = true;
    }

  }
  /// <summary>
  /// A true result from TryConnection saves the settings and marks DBSetup. A false result leaves
  /// Wizard.DBSetup untouched and uses m_Result to pick the next page.
  /// </summary>
  private void DBSetupWizardPage_WizardNext(object sender, EllaVanLib.ConfigureDBWizard.WizardPageEventArgs e)
  {
    try
    {
      //1.1 Check the entered data for errors (empty fileds)
      if (CheckDatabaseSettingsIsCompleted())
      {
        //1.3 Try to connect to the Database
        if (TryConnection())
        {
          SaveUserSettings();
          SetWizardButtons(WizardButtons.None);
          Wizard.DBSetup = true;
        }
        else
        {
          // OK in an error or refusal dialog routes to "DBExistsWizardPage1". Cancel or a silent
          // failure leaves e.NewPage as the wizard set it.
          if (m_Result == DialogResult.OK)
            e.NewPage = "DBExistsWizardPage1";
          SetWizardButtons(WizardButtons.None);
        }
      }
      else
      {
        // An incomplete form keeps the user on this page; the validation message has already set
        // m_Result to the box's answer.
        e.NewPage = "DBSetupWizardPage";
        SetWizardButtons(WizardButtons.None);
      }
    }
    catch (Exception ex)
    {
      // Any unexpected exception is passed to the wizard as a failure, and the wizard jumps to the
      // configuring page.
      Wizard.ExFlag = true;
      Wizard.ExMessage = ex.Message;
      GetWizard().Success = false;
      SetWizardButtons(WizardButtons.None);
      GetWizard().SetActivePage(WizardPages.ConfigurineSolutionWizardPage);
    }

  }

  /// <summary>
  /// Cancels the default back navigation and goes to "PrereqWizardPage" explicitly, then clears
  /// every field and unchecks Windows authentication.
  /// </summary>
  private void DBSetupWizardPage_WizardBack(object sender, WizardPageEventArgs e)
  {
    try
    {
      SetWizardButtons(WizardButtons.None);
      e.Cancel = true;
      GetWizard().SetActivePage("PrereqWizardPage");
      //Empty data
      txtServerName.Text = string.Empty;
      txtDatabase.Text = string.Empty;
      txtUsernameSQL.Text = string.Empty;
      txtPassword.Text = string.Empty;
      checkBoxConnectUsingWindows.Checked = false;
    }
    catch (Exception ex)
    {
      
    }
  }

  private void cbConnectUsingWindows_CheckedChanged(object sender, EventArgs e)
  {
    // Windows authentication makes the SQL username and password irrelevant, so both boxes are
    // disabled while it is checked.
    if (checkBoxConnectUsingWindows.Checked)
    {
      txtUsernameSQL.Enabled = false;
      txtPassword.Enabled = false;
    }
    else
    {
      txtUsernameSQL.Enabled = true;
      txtPassword.Enabled = true;
    }
  }
  
  private void ShowMessage(string message)
  {
    // Storing the answer makes the next SetActive in existing-database mode keep the typed values
    // instead of reloading the registry.
    m_Result = MessageBox.Show(message, Resources2.GetResourceString33(), MessageBoxButtons.OK, MessageBoxIcon.Error);
  }

  private static string QuoteName(string name)
  {
    // Wraps a name as a bracketed SQL identifier and doubles any closing bracket, so "my]db"
    // becomes "[my]]db]".
    return "[" + name.Replace("]", "]]") + "]";
  }

  /// <summary>
  /// Returns true only when every stage passes: version pre-check, server connection, database
  /// lookup or creation, structure build and version reconciliation. Each stage runs only if the
  /// previous one left succeeded true.
  /// </summary>
  private bool TryConnection()
  {
    bool succeeded = true;
    string connString;
    bool validConnection = false;

    //------------------------------ Connect to Server --------------------------------
    validConnection = DB_Utils.CheckDBVersionBeforeSaveProductChanges(GetWizard().ProductId, GetWizard().m_RegistryPathToWrite, txtServerName.Text, txtDatabase.Text, txtUsernameSQL.Text, txtPassword.Text, checkBoxConnectUsingWindows.Checked);
    // A false pre-check skips the whole connection block and goes to the incompatible-database
    // branch at the end.
    if (validConnection)

    {
      // The current cursor is saved so it can be restored after the connection is closed.
      System.Windows.Forms.Cursor cur = System.Windows.Forms.Cursor.Current;
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
      SqlConnection conn = null;
      try
      {
        // The connection targets master because the target database may not exist yet.
        connString = "Data source=" + txtServerName.Text + ";Initial Catalog=master;";
        if (checkBoxConnectUsingWindows.Checked)
          connString += " Integrated Security=SSPI;";
        else
        {
          connString = string.Concat(connString, ";User ID=", txtUsernameSQL.Text, ";pwd=", txtPassword.Text, ";");
        }
        conn = new SqlConnection(connString);
        conn.Open();
      }
      catch (SqlException ex)
      {
        string errMsg = string.Format(Resources2.GetResourceString01(), txtServerName.Text, ex.Message);
        DialogResult dres = MessageBox.Show(errMsg, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        // Both answers fail the step. Cancel also reports the error to the wizard and marks the
        // run unsuccessful, while OK leads WizardNext to "DBExistsWizardPage1".
        if (dres == DialogResult.Cancel)
        {
          Wizard.ExFlag = true;
          Wizard.ExMessage = errMsg;
          succeeded = false;
          GetWizard().Success = false;
          m_Result = dres;
        }
        else
        {
          m_Result = dres;
          succeeded = false;
        }
      }

      //------------------------------ Check database   --------------------------------
      if (succeeded)
      {
        try
        {
          SqlCommand cmd = conn.CreateCommand();
          // The database name is passed as a parameter, so this lookup builds no SQL from user
          // text.
          cmd.CommandText = "select * from Master.dbo.sysdatabases where lower(name) = @name";
          cmd.Parameters.AddWithValue("@name", txtDatabase.Text);
          SqlDataReader dr = cmd.ExecuteReader();
          bool dbExists = dr.HasRows;
          dr.Close();
          if (dbExists == false)
          {
            String msg = String.Format(Resources2.GetResourceString04(), txtDatabase.Text, txtServerName.Text);
            DialogResult res = MessageBox.Show(msg, Resources2.GetResourceString62(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            // Yes creates the database and switches into it. No fails the step with m_Result set
            // to OK.
            if (res == DialogResult.Yes)
            {
              SqlCommand cmd1 = conn.CreateCommand();
              cmd1.CommandText = "create database " + QuoteName(txtDatabase.Text);
              cmd1.ExecuteNonQuery();

              cmd1 = conn.CreateCommand();
              cmd1.CommandText = "use " + QuoteName(txtDatabase.Text);
              cmd1.ExecuteNonQuery();
            }
            else
              if (res == DialogResult.No)
              {
                succeeded = false;
                m_Result = DialogResult.OK; // back to this page, as after the other refusals
              }
          }
        }
        catch (SqlException SQLex)
        {
          // A failure while looking up or creating the database is reported through the wizard's
          // exception flag, not through a message box.
          string errMsg = String.Format(Resources2.GetResourceString02(), txtDatabase.Text, txtServerName.Text, SQLex.Message);
          Wizard.ExFlag = true;
          Wizard.ExMessage = errMsg;
          succeeded = false;
          GetWizard().Success = false;

        }
      }
      // ------------------------ create the database structure  ------------------
      if (succeeded)
      {
        try
        {
          SqlCommand cmd = conn.CreateCommand();
          // Switches into the target database, so the structure script runs there and not in
          // master.
          cmd.CommandText = "use " + QuoteName(txtDatabase.Text);
          cmd.ExecuteNonQuery();

          // The script name is set before the structure is built; the catch block below reads it
          // back to put the script path in its error message.
          DB_Utils.SetScriptName(Resources2.GetResourceString52());
          DB_Utils.CreateDBStructure(conn);

          //--------------------  check the database version -----------------------
          cmd = conn.CreateCommand();
          // Looks for a Settings row whose version equals m_VersionDB exactly; a matching row
          // means the database already fits this product.
          cmd.CommandText = "SELECT * from [dbo].[Settings] where version = " + m_VersionDB.ToString();
          SqlDataReader dr = cmd.ExecuteReader();
          bool versionExists = dr.HasRows;
          dr.Close();
          // When ProductId is 6, a missing version row is accepted as if it matched.
          if ((versionExists == false) && (GetWizard().ProductId == 6))
          {
            succeeded = true;
            versionExists = true;
          }

          if (!versionExists)
          {
            succeeded = false;
            //---Need update database to version, which is proper to this product
            succeeded = UpdateDbVersion(conn);
            string sqlVersion = "SELECT TOP 1 [version] FROM [dbo].[Settings] ORDER BY [version] DESC";
            SqlDataAdapter dataAdapter = new SqlDataAdapter();
            dataAdapter.SelectCommand = new SqlCommand(sqlVersion, conn);
            DataSet dsVersion = new DataSet();
            dataAdapter.Fill(dsVersion, "Settings");
            DataTable tb = dsVersion.Tables["Settings"];
            DataRowCollection drc = tb.Rows;
            DataRow dr1 = null;
            if ((tb.Rows != null) && tb.Rows.Count > 0)
            {
              dr1 = drc[0];
            }
            // -1 marks an empty Settings table; then no message is built and succeeded keeps the
            // value from UpdateDbVersion.
            int dbVersion = -1;
            if (dr1 != null)
            {
              dbVersion = Convert.ToInt32(dr1["version"]);
            }
            string msg = string.Empty;
            if (dbVersion != -1)
            {
              // For example, with target 12, a database left at 10 gets the "older" message and
              // one at 14 gets the "newer" message; equal versions give no message.
              if (dbVersion < m_VersionDB)
              {
                msg = String.Format(Resources2.GetResourceString19(), txtDatabase.Text, txtServerName.Text);
              }
              if (dbVersion > m_VersionDB)
              {
                msg = String.Format(Resources2.GetResourceString18(), txtDatabase.Text, txtServerName.Text);
              }
            }
            if (!String.IsNullOrEmpty(msg))
            {
              m_Result = MessageBox.Show(msg, Resources2.GetResourceString33(), MessageBoxButtons.OK, MessageBoxIcon.Error);
              succeeded = false;
            }
          }
        }
        catch (SqlException SQLex)
        {
          // The error text includes the full path of the structure script that was running, built
          // from the product's SQL folder and the stored script name.
          string path = DB_Utils.GetPathForSQL(m_ProdName);
          path += DB_Utils.GetScriptName();
          string errMsg = String.Format(Resources2.GetResourceString03(),
                                        txtDatabase.Text, txtServerName.Text, SQLex.Message, path);

          Wizard.ExFlag = true;
          Wizard.ExMessage = errMsg;
          succeeded = false;
          GetWizard().Success = false;
        }
      }
      // The master connection and cursor are restored on every path through the connection block.
      conn.Close();
      System.Windows.Forms.Cursor.Current = cur;
    }
    else
    {
      // A failed pre-check shows a warning only when DB_Utils supplied a reason; otherwise the
      // method returns true.
      if (!String.IsNullOrEmpty(DB_Utils.UncompatibleDB))
      {
        m_Result = MessageBox.Show(this, DB_Utils.UncompatibleDB, "Incompatible Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        succeeded = false;
      }
    }
    return succeeded;
  }

  /// <summary>
  /// Reads the highest Settings version. If it is below m_VersionDB, it rewrites that row's
  /// version; for example 10 with target 12 updates the row to 12. Equal or higher versions change
  /// nothing and return true. Any exception, including an empty table at drc[0], is traced and
  /// returns false.
  /// </summary>
  private bool UpdateDbVersion(SqlConnection conn)
  {
    bool retVal;
    try
    {
      SqlCommand cmd = conn.CreateCommand();
      cmd.CommandText = "use " + QuoteName(txtDatabase.Text);
      cmd.ExecuteNonQuery();

      string sql = "SELECT TOP 1 [version] FROM [dbo].[Settings] ORDER BY [version] DESC";

      SqlDataAdapter dataAdapter = new SqlDataAdapter();
      dataAdapter.SelectCommand = new SqlCommand(sql, conn);
      DataSet ds = new DataSet();
      dataAdapter.Fill(ds, "Settings");
      DataTable dt = ds.Tables["Settings"];
      DataRowCollection drc = dt.Rows;
      DataRow dr = drc[0];
      int dbVersion = Convert.ToInt32(dr["version"]);
      if (dbVersion < m_VersionDB)
      {
        string commandString = "update [dbo].[Settings] set version = " + m_VersionDB.ToString() + " where version = " + dbVersion.ToString();
        SqlCommand cmd1 = new SqlCommand(commandString, conn);
        cmd1.ExecuteNonQuery();
      }
      retVal = true;
    }
    catch (Exception ex)
    {
      Trace.TraceError("UpdateDbVersion error: " + ex.Message + " Details: " + ex.StackTrace);
      retVal = false;
    }
    return retVal;
  }

  private void ShowConfigurationDBsettings()
  {
    // Used when the registry has no Server value.
    string connName = "Default";
    string productName;
    if (m_ProdName.StartsWith("EllaVan ", StringComparison.CurrentCultureIgnoreCase))
    {
      // Drops the 8-character prefix tested on the line above, so the key uses the bare product
      // name.
      productName = m_ProdName.Remove(0, 8);
    }
    else
    {
      productName = m_ProdName;
    }

    // CreateSubKey opens the key or creates it, so an empty key still yields the defaults below.
    // The password is never loaded from it.
    RegistryKey settingsKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan\" + productName + @"\DBSettings", RegistryKeyPermissionCheck.ReadWriteSubTree);
    if (settingsKey != null)
    {
      txtServerName.Text = settingsKey.GetValue("Server", connName).ToString();
      txtDatabase.Text = settingsKey.GetValue("Database", m_RegistryPath).ToString();
      txtUsernameSQL.Text = settingsKey.GetValue("UserName", string.Empty).ToString();
      // A missing value defaults to 1, so Windows authentication starts checked.
      checkBoxConnectUsingWindows.Checked = Convert.ToBoolean(settingsKey.GetValue("Integrated Security", 1));
      settingsKey.Close();
    }
    else
    {
      txtServerName.Text = connName;
      txtDatabase.Text = m_RegistryPath;
      checkBoxConnectUsingWindows.Checked = true;

    }
  }
  // write configuration database settings to the registry
  private void SaveUserSettings()
  {
    // The key name comes from m_RegistryPathToWrite, while ShowConfigurationDBsettings builds it
    // from m_ProdName; both strip the same 8-character prefix.
    string productName = string.Empty;
    if (m_RegistryPathToWrite.StartsWith("EllaVan ", StringComparison.CurrentCultureIgnoreCase))
    {
      productName = m_RegistryPathToWrite.Remove(0, 8);
    }
    else
    {
      productName = m_RegistryPathToWrite;
    }
    RegistryKey settingsKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan\" + productName + @"\DBSettings", RegistryKeyPermissionCheck.ReadWriteSubTree);
    if (settingsKey != null)
    {
      // Server, database, username and authentication mode are written; the password text is not
      // stored.
      Registry.SetValue(settingsKey.Name, "Server", txtServerName.Text);
      Registry.SetValue(settingsKey.Name, "Database", txtDatabase.Text);
      Registry.SetValue(settingsKey.Name, "UserName", txtUsernameSQL.Text);
      Registry.SetValue(settingsKey.Name, "Integrated Security", checkBoxConnectUsingWindows.Checked ? 1 : 0);
      object o = settingsKey.GetValue("NotEncryptedPassword");
      //Set the NotEncryptedPassword value to 0
      if (o != null)
      {
        // An existing value is overwritten through the open key, and a missing one is created
        // explicitly as a DWord; either way it ends up as 0.
        settingsKey.SetValue("NotEncryptedPassword", 0);
      }
      else
      {
        Registry.SetValue(settingsKey.Name, "NotEncryptedPassword", 0, RegistryValueKind.DWord);
      }
      settingsKey.Close();
    }
    //x64 for prefix 
    if (IntPtr.Size == 8)
    {
      // A 64-bit process also writes the same values under Wow6432Node, so 32-bit readers of the
      // registry see identical settings.
      settingsKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\EllaVan\" + productName + @"\DBSettings", RegistryKeyPermissionCheck.ReadWriteSubTree);
      if (settingsKey != null)
      {
        Registry.SetValue(settingsKey.Name, "Server", txtServerName.Text);
        Registry.SetValue(settingsKey.Name, "Database", txtDatabase.Text);
        Registry.SetValue(settingsKey.Name, "UserName", txtUsernameSQL.Text);
        Registry.SetValue(settingsKey.Name, "Integrated Security", checkBoxConnectUsingWindows.Checked ? 1 : 0);
        object o = settingsKey.GetValue("NotEncryptedPassword");
        //Set the NotEncryptedPassword value to 0
        if (o != null)
        {
          settingsKey.SetValue("NotEncryptedPassword", 0);
        }
        else
        {
          Registry.SetValue(settingsKey.Name, "NotEncryptedPassword", 0, RegistryValueKind.DWord);
        }
        settingsKey.Close();
      }
    }
  }
  #endregion

  #region WhiteSpace Check region

  /// <summary>
  /// Checks fields in screen order and stops at the first empty one, showing its message and
  /// focusing it. Credentials are required only without Windows authentication. Whitespace-only
  /// text counts as filled.
  /// </summary>
  private bool CheckDatabaseSettingsIsCompleted()
  {
    if (string.IsNullOrEmpty(txtServerName.Text))
    {
      ShowMessage(Resources2.GetResourceString44());
      txtServerName.Focus();
      return false;
    }
    if (string.IsNullOrEmpty(txtDatabase.Text))
    {
      ShowMessage(Resources2.GetResourceString42());
      txtDatabase.Focus();
      return false;
    }
    if (!checkBoxConnectUsingWindows.Checked)
    {
      if (string.IsNullOrEmpty(txtUsernameSQL.Text))
      {
        ShowMessage(Resources2.GetResourceString45());
        txtUsernameSQL.Focus();
        return false;
      }
      if (string.IsNullOrEmpty(txtPassword.Text))
      {
        ShowMessage(Resources2.GetResourceString43());
        txtPassword.Focus();
        return false;
      }
    }

    return true;
  }
  #endregion
}
