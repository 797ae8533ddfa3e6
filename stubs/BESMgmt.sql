-- Stand-in for the server's management database (SQL Server): the SQLite schema of the tables
-- and columns that TraitTool reads and writes, with the row that an installed database has.
-- Make it with: sqlite3 BESMgmt.db < stubs/BESMgmt.sql
CREATE TABLE ServerDBVersion (
	CurrentVersion varchar(20),
	DisplayVersion varchar(50),
	BuildDateTime datetime,
	CreateDateTime datetime
);

CREATE TABLE BASTraits (
	Id INTEGER PRIMARY KEY,
	PluginId int NOT NULL,
	TraitId int NOT NULL,
	PrimaryObjectId int,
	SecondaryObjectId int,
	TertiaryObjectId int,
	Value varchar(3584),
	MetaDataSetPlugInId int
);

CREATE TABLE UserConfig (Id int PRIMARY KEY, MailboxSMTPAddr varchar(255));
CREATE TABLE GroupConfig (Id int PRIMARY KEY, GroupName varchar(255));
CREATE TABLE ServerConfig (Id int PRIMARY KEY, MachineName varchar(255));
CREATE TABLE ServerInstanceV (HostInstanceId int, DisplayName varchar(255));
CREATE TABLE BASServers (ServerId int PRIMARY KEY, HostName varchar(255));

INSERT INTO ServerDBVersion VALUES ('5.0', '5.0.0.12', '2008-06-02 10:00:00', '2008-06-02 10:00:00');
-- The encryption key of secure traits (plugin BAS, trait 91, no object).
INSERT INTO BASTraits (PluginId, TraitId, Value, MetaDataSetPlugInId) VALUES (0, 91, '7c2e9f41a8d35b60', -1);
