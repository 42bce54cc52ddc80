/*
 * Tests the account service of ServerFixture: adding and listing accounts, checking passwords out
 * and in, and running ProvidersTool.exe as a separate process. Each test gets its own root folder,
 * named with a new Guid, so tests in the shared "Server" collection do not see one another's
 * accounts. Domain accounts are created with their own password rule and then checked out through
 * the non-public BelveVex.Account constructor. A password change is checked by comparing the
 * service's current password with the last line ProviderPasswords.txt holds for that account.
 * Tests that need ProvidersTool to act first move the task's time into the past with SQL, so the
 * tool treats it as due.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using BelveVex;
using QuasaVan;
using Xunit;
using Resources = QuasaVan.Properties.Resources;

// Accounts, password check-out and check-in, and ProvidersTool over the SQL Server and Active Directory stand-ins.
// Passwords change through ProvidersTool.exe in the install folder (the tests' folder), whose stand-in providers append
// "type<TAB>account<TAB>password" to ProviderPasswords.txt there.
[Collection("Server")]
public class AccountTests : IClassFixture<DirectoryStandIn>
{
	readonly ServerFixture server;
	readonly DirectoryStandIn directory;
	readonly EllaVanPrivilegedAccountManager service;
	readonly List<ACCOUNT_TYPE> types;
	/// <summary>
	/// The folder the tests run from, where ProvidersTool.exe is started and ProviderPasswords.txt
	/// is read.
	/// </summary>
	static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

	/// <summary>
	/// xUnit builds a new instance for each test, so the service and the account-type list that
	/// Type() searches are fetched again for every test.
	/// </summary>
	public AccountTests(ServerFixture server, DirectoryStandIn directory)
	{
		this.server = server;
		this.directory = directory;
		service = server.Service();
		types = service.GetAccountTypes();
	}

	/// <summary>
	/// Single throws when no type, or more than one type, has this display name, so the test fails
	/// right here.
	/// </summary>
	string Type(string name) => types.Single(t => t.DisplayName == name).GUID;

	/// <summary>
	/// The "N" format gives 32 hex digits without hyphens, so every call makes a root folder with a
	/// new name.
	/// </summary>
	string NewFolder() => service.AddRootFolder("Accounts " + Guid.NewGuid().ToString("N")).Guid;

	// A domain account of the directory stand-in with its own password rule, changed on check-in; no password is stored yet,
	// so the first check-out sets a new one.
	string DomainAccount(string name, AutomaticallyChangePassword change = null)
	{
		string account = service.AddGenericAccount(directory.Domain + @"\" + name, Type("Domain"), NewFolder(), "").Guid;
		PasswordSettings rule;
		new PrivilegedAccountManager(ServerFixture.User, false).Administration.PasswordRules.Add("Rule " + name, out rule);
		// A check-in changes the password, and the rule is the one just added.
		// CheckOutLongerThanTheMaximumIsCut relies on the 60 passed here: a five-hour check-out is
		// cut to about an hour.
		service.AccountSave(account, "", "", false, CheckinBehavior.ChangePassword, true, 60, change, rule.Guid);
		return account;
	}

	// The service's CheckOutNow impersonates the caller first, which Mono cannot: check out as it does inside that.
	void CheckOut(string account, TimeSpan duration)
	{
		// BindingFlags.NonPublic | Instance reaches the non-public constructor, which takes the
		// account guid and the caller as an AdminUser of the directory's domain.
		var model = (BelveVex.Account)Activator.CreateInstance(typeof(BelveVex.Account), BindingFlags.NonPublic | BindingFlags.Instance, null,
			new object[] { account, new AdminUser(directory.Domain, Environment.UserName) }, null);
		model.CheckOutNow("test", duration, types);
	}

	/// <summary>
	/// Putting tabs around the account makes it match only the whole middle field, so "web01" does
	/// not match "web012". Last throws if no line matches. For "Application
	/// Pools\tweb01\tN3w#pass", field 2 is "N3w#pass".
	/// </summary>
	static string LastProviderPassword(string account) =>
		File.ReadLines(Path.Combine(Bin, "ProviderPasswords.txt")).Last(l => l.Contains("\t" + account + "\t")).Split('\t')[2];

	// ProvidersTool as the scheduled task starts it.
	static int ProvidersTool(string arguments, out string output)
	{
		var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "ProvidersTool.exe") + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
		using (Process tool = Process.Start(start))
		{
			// Standard output is read to the end before WaitForExit, so the tool cannot block on a
			// full pipe while the test waits for it to exit.
			output = tool.StandardOutput.ReadToEnd();
			tool.WaitForExit();
			return tool.ExitCode;
		}
	}

	[Fact]
	public void GenericAccountIsAddedAndReadBack()
	{
		string folder = NewFolder();
		QuasaVan.Account added = service.AddGenericAccount("AppPoolWeb", Type("Application Pools"), folder, "Secret1!");

		QuasaVan.Account loaded = service.AccountLoad(added.Guid);
		Assert.Equal(new[] { "AppPoolWeb", "Application Pools", folder }, new[] { loaded.Name, loaded.AccountNameType, loaded.ParentFolder });
		Assert.Equal("Secret1!", service.GetCurrentPassword(added.Guid));
		Assert.Equal(Resources.STR_STATUS_CHECKEDIN, service.GetAccountStatus(added.Guid));

		// Changing account_type to a new random Guid leaves an account type that no provider
		// serves.
		server.Execute("UPDATE accounts SET account_type = '" + Guid.NewGuid() + "' WHERE account_guid = '" + added.Guid + "'");
		Assert.Equal("", service.AccountLoad(added.Guid).AccountNameType);    // a type no provider has
	}

	[Fact]
	public void AccountListIsPaged()
	{
		string folder = NewFolder();
		service.Import(folder, new List<string> { "pool-a", "pool-b", "pool-c" }, Type("Application Pools"));
		int pages;

		// Sorted by name, these paging arguments give only the third account, with two pages in
		// all; the arguments on the next line return all three accounts.
		Assert.Equal(new[] { "pool-c" }, service.QueryAccountList(folder, "", Sort_By_Column.Name, Sort_Order.ASC, 2, 2, out pages).Select(a => a.Name));
		Assert.Equal(2, pages);
		Assert.Equal(3, service.QueryAccountList(folder, "", Sort_By_Column.Name, Sort_Order.ASC, 0, 1, out pages).Count);
	}

	[Fact]
	public void CheckedOutPasswordIsReadAndChangedOnCheckIn()
	{
		string account = DomainAccount("svc-backup");
		string name = directory.Domain + @"\svc-backup";

		// No password is stored yet, so this check-out has the provider set a new one.
		CheckOut(account, TimeSpan.FromMinutes(30));
		string password = service.GetCurrentPassword(account);
		Assert.Equal(LastProviderPassword(name), password);
		Assert.Equal(ServerFixture.User, service.CheckedOutTo(account));

		// CheckinBehavior.ChangePassword makes the check-in set a password again, and the
		// provider's last line holds the new one.
		service.CheckIn(account);
		Assert.Equal(Resources.STR_STATUS_CHECKEDIN, service.GetAccountStatus(account));
		Assert.NotEqual(password, service.GetCurrentPassword(account));
		Assert.Equal(LastProviderPassword(name), service.GetCurrentPassword(account));
	}

	// The scheduled task: the expired check-out is checked in with a new password, which is then set on the account's system.
	[Fact]
	public void ProvidersToolChecksInExpiredCheckOut()
	{
		string account = DomainAccount("svc-sql");
		service.AddManagedSystem("sql01", account, "");
		CheckOut(account, TimeSpan.FromMinutes(30));
		// A task time in the past makes the task due when ProvidersTool runs with no arguments.
		server.Execute("UPDATE tasks SET task_time = '2000-01-01T00:00:00' WHERE task_object = '" + account + "'");

		string output;
		Assert.Equal(0, ProvidersTool("", out output));
		Assert.Equal(Resources.STR_STATUS_CHECKEDIN, service.GetAccountStatus(account));
		Assert.Equal(LastProviderPassword(directory.Domain + @"\svc-sql"), service.GetCurrentPassword(account));
		// ManageSystems stores the password under "system\name", so the managed system gets the
		// same new password as the domain account.
		Assert.Equal(service.GetCurrentPassword(account), LastProviderPassword(@"sql01\" + directory.Domain + @"\svc-sql"));
		Assert.Empty(new BelveVexTool(ServerFixture.User).GetTasks());
	}

	// The scheduled task: a due automatic change sets a new password on the domain account, named DOMAIN\user to the provider.
	[Fact]
	public void ProvidersToolRunsDueAutomaticChange()
	{
		// This calls the non-public constructor with "" and null; Enabled is set on the next line,
		// and AccountSave then stores the setting.
		var change = (AutomaticallyChangePassword)Activator.CreateInstance(typeof(AutomaticallyChangePassword), BindingFlags.NonPublic | BindingFlags.Instance, null,
			new object[] { "", null }, null);
		change.Enabled = true;
		string account = DomainAccount("svc-report", change);
		server.Execute("UPDATE tasks SET task_time = '2000-01-01T00:00:00' WHERE task_object = '" + account + "'");

		string output;
		Assert.Equal(0, ProvidersTool("", out output));
		Assert.Equal(LastProviderPassword(directory.Domain + @"\svc-report"), service.GetCurrentPassword(account));
	}

	[Fact]
	public void ProvidersToolChangesPasswordThroughProvider()
	{
		string output;
		Assert.Equal(0, ProvidersTool("-cp 'web01' " + Type("Application Pools") + " N3w#pass", out output));
		Assert.Equal("N3w#pass", LastProviderPassword("web01"));
	}

	[Fact]
	public void ProvidersToolRefusesUnknownSwitch()
	{
		string output;
		Assert.Equal(1, ProvidersTool("-nothing", out output));
		Assert.Contains("Unknown command", output);
	}

	[Fact]
	public void FreewareEditionRefusesThe51stAccount()
	{
		string folder = NewFolder(), type = Type("Application Pools");
		// The count covers every account in the database, not just this folder, so the import
		// fills the total up to exactly 50. If 50 or more accounts already exist, the count goes
		// to zero or below; a negative count makes Enumerable.Range throw.
		int free = 50 - new BelveVexTool(ServerFixture.User).GetAccountCount();
		try
		{
			service.Import(folder, Enumerable.Range(0, free).Select(i => "free-" + i).ToList(), type);
			FaultException refused = Assert.Throws<FaultException>(() => service.Import(folder, new List<string> { "free-51" }, type));
			Assert.Equal(Resources.STR_ERR_FREEWARELIMIT, refused.Message);
		}
		finally
		{
			// The accounts are deleted even when an assert fails, because later tests also count
			// against the limit.
			service.DeleteAllAccounts(folder);
		}
	}

	[Fact]
	public void CheckOutLongerThanTheMaximumIsCut()
	{
		string account = DomainAccount("alice");

		IndexOutOfRangeException cut = Assert.Throws<IndexOutOfRangeException>(() => CheckOut(account, TimeSpan.FromHours(5)));
		Assert.Equal(string.Format(Resources.STR_ERROR_CHECKOUT_DURATION, directory.Domain + @"\alice"), cut.Message);
		// The check-out still happens, and it ends about 60 minutes from now; the 58 to 61 minute
		// window allows for delay between the call and this check.
		Assert.InRange(DateTime.Parse(service.CheckedOutToTime(account)), DateTime.Now.AddMinutes(58), DateTime.Now.AddMinutes(61));
	}

	[Fact]
	public void PasswordIsNotShownToOtherOperator()
	{
		string account = DomainAccount("bob"), other = directory.Domain + @"\operator";
		// Adds a second user of the same domain as a trustee, so the service accepts calls from
		// that user.
		server.Execute("INSERT INTO trustees (user_sid, trustee_name, user_type, trustee_roleguid) VALUES (N'" + other + "', N'" + other + "', 0, N'1d6a3c52-0f00-4c1e-9a51-000000000003')");
		CheckOut(account, TimeSpan.FromMinutes(30));

		Assert.Null(server.Service(other).GetCurrentPassword(account));
		Assert.NotNull(service.GetCurrentPassword(account));
	}
}
