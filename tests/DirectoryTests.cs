/*
 * Runs the service's account, trustee and discovery operations against the directory started by
 * DirectoryStandIn, which IClassFixture shares across this class's tests. Names are qualified as
 * domain plus a backslash. Account types are fetched once per test instance and looked up by
 * display name. Each test works in a new root folder with a random name. A refusal is checked by
 * comparing the FaultException message with the service's resource strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BelveVex;
using QuasaVan;
using Xunit;
using Resources = QuasaVan.Properties.Resources;

// Accounts and trustees looked up in the Active Directory stand-in, and discovery, through the service operations.
[Collection("Server")]
public class DirectoryTests : IClassFixture<DirectoryStandIn>
{
	readonly EllaVanPrivilegedAccountManager service;
	readonly DirectoryStandIn directory;
	readonly string domain;
	readonly List<ACCOUNT_TYPE> types;
	readonly ServerFixture server;

	public DirectoryTests(ServerFixture server, DirectoryStandIn directory)
	{
		this.server = server;
		this.directory = directory;
		service = server.Service();
		domain = directory.Domain + @"\";
		// Type maps a display name to its GUID from this list and throws when the name is missing
		// or appears twice.
		types = service.GetAccountTypes();
	}

	string Type(string name) => types.Single(t => t.DisplayName == name).GUID;

	/// <summary>
	/// The GUID suffix keeps root folder names unique in the shared database.
	/// </summary>
	QuasaVan.Folder NewFolder() => service.AddRootFolder("Directory " + Guid.NewGuid().ToString("N"));

	string Role() => service.GetRootRoles().Single(r => r.Type == RoleType.ReportViewers).Guid;

	/// <summary>
	/// Returns the fault's message; the test fails if no FaultException is thrown.
	/// </summary>
	static string Refusal(Action operation) => Assert.Throws<FaultException>(operation).Message;

	[Fact]
	public void DomainAccountIsValidatedAndAdded()
	{
		string folder = NewFolder().Guid;
		Assert.True(service.ValidateAccount(domain + "dave", Type("Domain")));

		QuasaVan.Account added = service.AddAccount(domain + "dave", Type("Domain"), folder);
		Assert.Equal(new[] { domain + "dave", "Domain", folder }, new[] { added.Name, added.AccountNameType, added.ParentFolder });
	}

	[Fact]
	public void MembersOfADirectoryGroupTrusteeHaveItsRoleRights()
	{
		string operators = service.GetRootRoles().Single(r => r.Type == RoleType.AccountsOperators).Guid;
		// The group is added by its bare name and deleted in finally by its domain-qualified name,
		// so the trustee does not outlive the test even when an assertion fails.
		service.AddTrustee("PAM Admins", "", operators);
		try
		{
			Assert.NotNull(server.Service(domain + "alice").GetRootFolders());
			Assert.Equal(Resources.STR_ERROR_ACCESSDENIED, Refusal(() => server.Service(domain + "dave").GetRootFolders()));
		}
		finally
		{
			service.DeleteTrustee(domain + "PAM Admins");
		}
	}

	[Fact]
	public void GroupManagedServiceAccountIsAdded()
	{
		// The bare name given to AddAccount comes back prefixed with the domain.
		Assert.Equal(domain + "gmsa-web$", service.AddAccount("gmsa-web$", Type("Group Managed Service Account"), NewFolder().Guid).Name);
	}

	[Fact]
	public void DirectoryUserAndGroupAreValidatedAndAdded()
	{
		string role = Role(), sid = domain + "S-1-5-21-439041101-1584361585-305419896-";
		Assert.True(service.ValidateTrustee("bob", role));
		Assert.True(service.ValidateTrustee("PAM Admins", role));

		// Both trustees are deleted before the assertions, so a failing assertion leaves neither
		// behind. The expected SIDs share one prefix and differ only in their last part.
		BelveVex.Trustee bob = service.AddTrustee("bob", "", role), admins = service.AddTrustee("PAM Admins", "", role);
		service.DeleteTrustee(bob.Name);
		service.DeleteTrustee(admins.Name);
		Assert.Equal(new[] { sid + "1105", sid + "1110" }, new[] { bob.Sid, admins.Sid });
		Assert.Equal(new[] { false, true }, new[] { bob.IsGroup, admins.IsGroup });
	}

	[Fact]
	public void OUAccountsAreDiscoveredAndListedAccountsImported()
	{
		string folder = NewFolder().Guid;
		// Discovery in the Web Servers OU uses an LDAP filter for a single name, which the report
		// then lists as a successful domain account.
		service.DiscoveryDomainOU(folder, "OU=Web Servers," + directory.DN, "(cn=svc-web)", "");
		Assert.Equal(Resources.STR_DISCOVERY_SUCCESS, service.GetStatusDiscover().Description);
		Assert.Contains(service.GetReportOUDiscover(), r => r.Name == domain + "svc-web" && r.Type == TypeDiscovery.DomainAccount && r.Status == TypeDiscoveryStatus.Successful);

		// The import gets one bare name and one domain-qualified name. The unknown name becomes an
		// Error row while the overall status is still Complited, and the folder ends up holding
		// both svc accounts.
		service.DiscoveryDomainImport(folder, new List<string> { "svc-ftp", domain + "nobody" }, "");
		Assert.Equal(TypeDiscoveryStatus.Complited, service.GetStatusDiscover().Status);
		List<DISCOVER_TYPE> report = service.GetReportOUDiscover();
		Assert.Contains(report, r => r.Name == domain + "svc-ftp" && r.Status == TypeDiscoveryStatus.Successful);
		Assert.Contains(report, r => r.Name == domain + "nobody" && r.Status == TypeDiscoveryStatus.Error);
		Assert.Equal(new[] { domain + "svc-ftp", domain + "svc-web" }, service.AccountList(folder, "").Select(a => a.Name).OrderBy(n => n));
	}

	// This machine's local accounts (WinNT://) and its services (WMI) cannot be read under Mono: each ends as an error row.
	[Fact]
	public void ThisMachineIsSearchedAndTheDiscoveryCancelled()
	{
		string folder = NewFolder().Guid;
		service.DiscoveryLocalFromIPRange(folder, "127.0.0.1", true, new List<string> { "root" });
		Assert.Contains(service.GetReportOUDiscover(), r => r.Name == "127.0.0.1" && r.Type == TypeDiscovery.System && r.Status == TypeDiscoveryStatus.Error);

		// AddSystems reports a System row for the address, tied to the generic account's GUID.
		string account = service.AddGenericAccount("pool-" + Guid.NewGuid().ToString("N"), Type("Application Pools"), folder, "").Guid;
		service.AddSystems(folder, account, "127.0.0.1");
		Assert.Contains(service.GetReportOUDiscover(), r => r.ID == account && r.Name == "127.0.0.1" && r.Type == TypeDiscovery.System);

		service.CancelDiscovery();
		Assert.Equal(TypeDiscoveryStatus.Cancelled, service.GetStatusDiscover().Status);
	}

	[Fact]
	public void NameTheDirectoryLacksIsRefused()
	{
		// The same missing name gives different messages. ValidateAccount and ValidateTrustee use
		// STR_ERROR_ADD_USER_INDC with the name as given, while AddAccount uses
		// STR_ERROR_SEARCH_GMSA with the domain-qualified name.
		Assert.Equal(string.Format(Resources.STR_ERROR_ADD_USER_INDC, domain + "nobody"), Refusal(() => service.ValidateAccount(domain + "nobody", Type("Domain"))));
		Assert.Equal(string.Format(Resources.STR_ERROR_ADD_USER_INDC, "nobody"), Refusal(() => service.ValidateTrustee("nobody", Role())));
		Assert.Equal(string.Format(Resources.STR_ERROR_SEARCH_GMSA, domain + "nobody", Resources.STR_ERROR_ADD_USER_TO_PAM),
			Refusal(() => service.AddAccount("nobody", Type("Domain"), NewFolder().Guid)));
	}

	[Fact]
	public void DomainAccountManagedInAnotherFolderIsRefused()
	{
		QuasaVan.Folder first = NewFolder();
		service.AddAccount(domain + "erin", Type("Domain"), first.Guid);

		// The message names the folder that already manages the account, both when validating it
		// and when adding it to a second folder.
		string refused = string.Format(Resources.STR_ERROR_ADD_USER_INTABLE, domain + "erin", first.Name);
		Assert.Equal(refused, Refusal(() => service.ValidateAccount(domain + "erin", Type("Domain"))));
		Assert.Equal(refused, Refusal(() => service.AddAccount(domain + "erin", Type("Domain"), NewFolder().Guid)));
	}

	[Fact]
	public void ServiceAccountIsRefused()
	{
		// Both validating and adding ServerFixture.User give the same refusal.
		Assert.Equal(Resources.STR_ERR_DNTADD_INHUSR, Refusal(() => service.ValidateAccount(ServerFixture.User, Type("Domain"))));
		Assert.Equal(Resources.STR_ERR_DNTADD_INHUSR, Refusal(() => service.AddAccount(ServerFixture.User, Type("Domain"), NewFolder().Guid)));
	}
}
