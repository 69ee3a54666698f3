using System;
using System.Collections.Generic;
using CaldaVan.UIFramework;
using System.Text;
using CommonUtil = CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// Represents a single database for the system to record client information.
	/// </summary>
	[UIFramework.Layout(UIFramework.LayoutType.Vertical, false)]
	public class ISDatabase : ISObject, IEquatable<ISDatabase>
	{
		#region Properties
			/// <summary>
			/// Gets or sets the type of the database, SQL Server, etc.
			/// </summary>
			/// <value>
			/// The type of the database.
			/// </value>
			[UIFramework.ControlType(UIFramework.UIControlType.Combo, Label = "Database Type:", LabelID = "DATABASETYPE")]
			[UIFramework.RuleType(UIFramework.UIRuleType.Value, StringValue = "SQL Server", IntValue = (int)(DatabaseType.MSSQL))]
			[UIFramework.RuleType(UIFramework.UIRuleType.Value, StringValue = "PostgreSQL", IntValue = (int)(DatabaseType.PostgreSQL))]
			public DatabaseType DatabaseType { get; set; }

			/// <summary>
			/// Gets or sets the name of the server.
			/// </summary>
			/// <value>
			/// The name of the server.
			/// </value>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteText, Label = "Server Name:", LabelID = "SERVERNAME")]
			public string ServerName { get; set; }

			/// <summary>
			/// Gets or sets the server port.
			/// </summary>
			/// <value>
			/// The server port.
			/// </value>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteNumeric, Label = "Server Port:", LabelID = "SERVERPORT")]
			public int ServerPort { get; set; }

			/// <summary>
			/// Gets or sets the name of the database.
			/// </summary>
			/// <value>
			/// The name of the database.
			/// </value>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteText, Label = "Database Name:", LabelID = "DATABASENAME")]
			[UIFramework.RuleType(UIFramework.UIRuleType.ReadOnly)]
			public string DatabaseName { get; set; }

			/// <summary>
			/// The type of authentication associated with the database.
			/// </summary>
			[UIFramework.ControlType(UIFramework.UIControlType.Combo, Label = "Authentication Type:", LabelID = "AUTHENTICATIONTYPE")]
			[UIFramework.RuleType(UIFramework.UIRuleType.Value, StringValue = "None", IntValue = (int)(DatabaseAuthenticationType.None))]
			[UIFramework.RuleType(UIFramework.UIRuleType.Value, StringValue = "Password", IntValue = (int)(DatabaseAuthenticationType.Password))]
			[UIFramework.RuleType(UIFramework.UIRuleType.Value, StringValue = "WindowsSSPI", IntValue = (int)(DatabaseAuthenticationType.WindowsSSPI))]
			public DatabaseAuthenticationType AuthenticationType { get; set; }

			/// <summary>
			/// The log-in used when authenticating against the server.
			/// </summary>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteText, Label = "User Name:", LabelID = "USERNAME")]
			public string UserName { get; set; }

			/// <summary>
			/// The password used when authenticating against the server.
			/// </summary>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteText, Label = "Password:", LabelID = "PASSWORD")]
			[UIFramework.RuleType(UIFramework.UIRuleType.Style, StringValue = "Masked")]
			public string Password { get; set; }

			/// <summary>
			/// Use secure connection when connecting.
			/// </summary>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteCheckBox, Label = "Use Secure Connection:", LabelID = "USESECURECONNECTION")]
			public bool UseSecureConnection { get; set; }

			/// <summary>
			/// Connection string used for connecting to the database in client profile.
			/// </summary>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteText, Label = "Connection String:", LabelID = "CONNECTIONSTRING")]
			public string ConnectionString { get; set; }

			/// <summary>
			/// Whether the ISDatabase is owned by the system and should not be editable.
			/// </summary>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteCheckBox, Label = "Internal:", LabelID = "ISINTERNAL")]
			[UIFramework.RuleType(UIFramework.UIRuleType.ReadOnly)]
			public bool IsInternal { get; set; }

			/// <summary>
			/// Gets or sets a value indicating whether this instance is a shared database.
			/// </summary>
			/// <value>
			/// <c>true</c> if shared database; otherwise, <c>false</c>.
			/// </value>
			[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteCheckBox, Label = "Shared Database:", LabelID = "SHAREDATABASE")]
			public bool IsSharedDatabase { get; set; }

		#endregion

		/// <summary>
		/// Gets a value indicating whether this instance can be deleted.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can be deleted; otherwise, <c>false</c>.
		/// </value>
		public override bool CanDelete { get { return !IsInternal; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="ISDatabase"/> class.
		/// </summary>
		public ISDatabase() : this(null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ISDatabase"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dbType">Type of the db.</param>
		/// <param name="serverName">Name of the server.</param>
		/// <param name="serverPort">The server port.</param>
		/// <param name="authentication">The authentication.</param>
		/// <param name="databaseName">Name of the database.</param>
		/// <param name="username">The username.</param>
		/// <param name="password">The password.</param>
		/// <param name="isInternal">whether this is an internal database, for the system to use</param>
		public ISDatabase(string name, DatabaseType? dbType = null, string serverName = null, int? serverPort = null, DatabaseAuthenticationType? authentication = null, string databaseName = null, string username = null, string password = null, bool isInternal = false)
		{
			Name = name ?? "New Database";
			DatabaseType = dbType ?? DatabaseType.PostgreSQL;
			ServerName = serverName ?? "localhost";
			ServerPort = serverPort ?? 5432;
			AuthenticationType = authentication ?? DatabaseAuthenticationType.Password;
			DatabaseName = databaseName ?? name;
			UserName = username ?? "postgres";
			Password = password ?? "postgres";
			IsInternal = isInternal;
		}

		/// <summary>
		/// Determines whether the specified database is equal to this.
		/// </summary>
		/// <param name="other">The database.</param>
		/// <returns><c>True</c> if they are equal, otherwise <c>false</c></returns>
		public bool Equals(ISDatabase other)
		{
			if (ReferenceEquals(this, other))
				return true;
			if (ReferenceEquals(other, null))
				return false;

			return this.DatabaseType == other.DatabaseType &&
				PropertyEquals(ConnectionString, other.ConnectionString) &&
				PropertyEquals(ServerName, other.ServerName) &&
				ServerPort == other.ServerPort &&
				this.AuthenticationType == other.AuthenticationType &&
				PropertyEquals(DatabaseName, other.DatabaseName) &&
				PropertyEquals(UserName, other.UserName) &&
				PropertyEquals(Password, other.Password) &&
				this.UseSecureConnection == other.UseSecureConnection;
		}

		/// <summary>
		/// Gets the table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <returns></returns>
		public ISDBTable GetTable(string tableName)
		{
			return FindChild<ISDBTable>(child => child.Table.Equals(tableName, StringComparison.InvariantCulture), SearchMethod.BreadthFirst);
		}

		public ISDBTable GetTable(string schemaName, string tableName)
		{
			return FindChild<ISDBTable>(child => string.Equals(child.Schema, schemaName, StringComparison.InvariantCulture) && child.Table.Equals(tableName, StringComparison.InvariantCulture), SearchMethod.BreadthFirst);
		}

		public IEnumerable<ISDBTable> GetTables()
		{
			return FindChildren<ISDBTable>(SearchMethod.BreadthFirst);
		}

		/// <summary>
		/// Properties the equals.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <returns></returns>
		static bool PropertyEquals(string a, string b)
		{
			if (a == null && b == null)
				return true;
			return a != null && b != null && a.Equals(b, StringComparison.InvariantCulture);
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(255);
			sb.Append("{ISDatabase[" + this.ID + "]");
			sb.Append(": Name=\"" + Name + "\"");
			sb.Append(", Server=\"" + ServerName + "\"");
			sb.Append(", Database=\"" + DatabaseName + "\"");
			sb.Append("}");
			return sb.ToString();
		}

		/// <summary>
		/// Updates the this instance with the contents of the given instance.
		/// </summary>
		/// <param name="newDatabase">The database to copy from.</param>
		public void UpdateFrom(ISDatabase newDatabase)
		{
			this.Name = newDatabase.Name;
			this.DatabaseType = newDatabase.DatabaseType;
			this.ServerName = newDatabase.ServerName;
			this.ServerPort = newDatabase.ServerPort;
			this.AuthenticationType = newDatabase.AuthenticationType;
			this.DatabaseName = newDatabase.DatabaseName;
			this.UserName = newDatabase.UserName;
			this.Password = newDatabase.Password;
			this.UseSecureConnection = newDatabase.UseSecureConnection;
			this.ConnectionString = newDatabase.ConnectionString;
			this.IsInternal = newDatabase.IsInternal;
			this.IsSharedDatabase = newDatabase.IsSharedDatabase;
		}
	}
}
