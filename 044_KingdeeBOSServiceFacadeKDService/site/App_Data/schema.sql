-- The plainest schema of the tables that the start's own paths read, applied by start.sh (psql, on the database of the
-- site's KDDBConnectionString) where they are missing; tables already there are left as they are, and get their row
-- only when they have none.
-- T_SEC_USER: the users the sign-in stand-in (118 AlleTraLoginService), the permission stand-in (118
-- NewPermissionService, FUSERTYPE '1' = inner user) and 098's UserService read; one administrator.
-- T_BAS_USERPARAMETER: the user parameters 098's UserParameterService reads; the mobile handler (071) reads the mobile
-- account id under ('AccId', user -1, key 'UserParameter'). The ids 100 and 100001 are chosen here.
-- T_HR_EMPINFO, T_BD_STAFF and T_SEC_USER's FLINKOBJECT/FTYPE: the user's linked staff that the mobile login reads
-- through 163's MobileService (FTYPE '1': the user is linked to an employee); no staff are seeded.
SET client_min_messages = warning;
CREATE TABLE IF NOT EXISTS T_SEC_USER (FUSERID BIGINT NOT NULL PRIMARY KEY, FNAME VARCHAR(80), FUSERACCOUNT VARCHAR(80),
    FPHONE VARCHAR(30), FUSERTYPE VARCHAR(10), FLINKOBJECT BIGINT, FTYPE VARCHAR(10));
INSERT INTO T_SEC_USER (FUSERID, FNAME, FUSERACCOUNT, FPHONE, FUSERTYPE)
    SELECT 100, 'Administrator', 'Administrator', '', '1' WHERE NOT EXISTS (SELECT 1 FROM T_SEC_USER);
CREATE TABLE IF NOT EXISTS T_BAS_USERPARAMETER (FPARAMETEROBJID VARCHAR(100), FUSERID BIGINT, FKEY VARCHAR(100),
    FMAINORGID VARCHAR(36), FXML TEXT);
INSERT INTO T_BAS_USERPARAMETER (FPARAMETEROBJID, FUSERID, FKEY, FMAINORGID, FXML)
    SELECT 'AccId', -1, 'UserParameter', '', '100001' WHERE NOT EXISTS
    (SELECT 1 FROM T_BAS_USERPARAMETER WHERE FPARAMETEROBJID = 'AccId' AND FUSERID = -1 AND FKEY = 'UserParameter');
CREATE TABLE IF NOT EXISTS T_HR_EMPINFO (FID BIGINT NOT NULL PRIMARY KEY, FPERSONID BIGINT);
CREATE TABLE IF NOT EXISTS T_BD_STAFF (FSTAFFID BIGINT NOT NULL PRIMARY KEY, FEMPINFOID BIGINT, FDEPTID BIGINT,
    FUSEORGID BIGINT, FFORBIDSTATUS CHAR(1), FDOCUMENTSTATUS CHAR(1));
