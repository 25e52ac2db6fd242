-- 替身 IRIS 数据服务的表结构
CREATE TABLE CenterLog (ID INTEGER PRIMARY KEY, inParam TEXT, outParam TEXT, inParamPlain TEXT, outParamPlain TEXT, HospitalDr INTEGER, InterfaceDr INTEGER, updateUserID TEXT, psn_no TEXT);
CREATE TABLE MI_Directory (ID INTEGER PRIMARY KEY, HospitalDr INTEGER, InterfaceDr INTEGER, DirectoryType INTEGER, Code TEXT, Name TEXT, DosForm TEXT, Spec TEXT, ApprovalNO TEXT, Manufacturer TEXT, Unit TEXT, Ver TEXT);
CREATE TABLE HB_Dictionary (ID INTEGER PRIMARY KEY, HospitalDr INTEGER, InterfaceDr INTEGER, InsuCode TEXT);
CREATE TABLE HB_DictionaryData (ID INTEGER PRIMARY KEY, HBDictionaryDr INTEGER, HospitalDr INTEGER, InterfaceDr INTEGER, Code TEXT, Descripts TEXT, updateUserID TEXT);
CREATE TABLE HIS_Item (ID INTEGER PRIMARY KEY, ItemType INTEGER, itemCode TEXT, itemDesc TEXT);
CREATE TABLE HIS_InsuMapping (ID INTEGER PRIMARY KEY, ItemType INTEGER, HisCode TEXT, InsuCode TEXT, InsuName TEXT);
CREATE TABLE SignIn (ID INTEGER PRIMARY KEY, HospitalDr INTEGER, InterfaceDr INTEGER, SignNo TEXT, OperatorNO TEXT, SignTime TEXT, MAC TEXT, IP TEXT);
CREATE TABLE FeeDetail2301 (ID INTEGER PRIMARY KEY, feedetl_sn TEXT, mdtrt_id TEXT, psn_no TEXT, med_list_codg TEXT, medins_list_codg TEXT, det_item_fee_sumamt REAL, cnt REAL, pric REAL, fee_ocur_time TEXT);
CREATE TABLE BS_MedInsuSettlement (ID INTEGER PRIMARY KEY, Hospital_Dr INTEGER, Interface_Dr INTEGER, SettlementID TEXT, PatientName TEXT, psn_no TEXT, OccurTime TEXT, InsuranceAreaCode TEXT, InsuranceType TEXT, ClearingType TEXT, ClearingWay TEXT, ClearingOrgan TEXT, AdmType TEXT, BillType INTEGER, ValidFlag INTEGER, ConfirmFlag INTEGER, ReversalFlag INTEGER, Sumamt REAL, FundPaySumamt REAL, AccountPaySumamt REAL, PersonCashPay REAL);
CREATE TABLE ClearingRecord (ID INTEGER PRIMARY KEY, HospitalDr INTEGER, InterfaceDr INTEGER, ApplyID TEXT, OccurTime TEXT, ClrWay TEXT, ClrType TEXT, ClearYearMonth TEXT, PersonTime TEXT, Sumamt TEXT, MedAcceptSumamt TEXT, FundPay TEXT, CashPay TEXT, AccountPay TEXT, Begndate TEXT, Enddate TEXT, OthPlcFlag INTEGER, ValidFlag INTEGER, Operator TEXT);
