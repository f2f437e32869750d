-- The ObroRel (ExtrAXION) database: the tables the program reads and writes, with the columns it uses.
-- Applied by the data layer (ILVSLib.Datastores) to every new datastore, with the rows the program cannot start without.
-- GUIDs are kept as text (UNIQUEIDENTIFIER is read back as Guid); column types are those SQL Server would have.

CREATE TABLE alcDBStatus (DBApp INT NOT NULL, DBVersion INT NOT NULL);

-- the tree every tree-shaped item hangs in: WBS, drawing folders, drawings and sheets, measurements, rebar elements
CREATE TABLE alcPMTrees (
  ObjGID UNIQUEIDENTIFIER PRIMARY KEY, ObjParentGID UNIQUEIDENTIFIER, ObjPos INT, ObjType NVARCHAR(10),
  ObjTreeRootGID UNIQUEIDENTIFIER, ObjTreeModificationCntr INT);
CREATE INDEX alcPMTreesParent ON alcPMTrees (ObjParentGID);

CREATE TABLE alcPMProjects (
  ProjGID UNIQUEIDENTIFIER PRIMARY KEY, ProjCode NVARCHAR(50), ProjTitle NVARCHAR(255), ProjMeasurementParams NVARCHAR(4000),
  ProjType INT, ProjTemplateParams IMAGE);

CREATE TABLE alcPMCategories (MCGID UNIQUEIDENTIFIER PRIMARY KEY, MCProjGID UNIQUEIDENTIFIER, MCDescr NVARCHAR(255));

CREATE TABLE alcPMWBS (
  WPGID UNIQUEIDENTIFIER PRIMARY KEY, WPProjGID UNIQUEIDENTIFIER, WPId NVARCHAR(50), WPCode NVARCHAR(50), WPDescr NVARCHAR(1000),
  WPUnit NVARCHAR(20), WPPrice FLOAT, WPHyperlink NVARCHAR(1000), WPUIText IMAGE, WPValue FLOAT, WPFunc NVARCHAR(1000), WPCost FLOAT,
  WPKeyEx NVARCHAR(100));

CREATE TABLE alcPMDrawingFolders (FldrId UNIQUEIDENTIFIER PRIMARY KEY, FldrProjId UNIQUEIDENTIFIER, FldrDescr NVARCHAR(255));

-- drawings (DRNGDrawingGID empty) and their sheets (DRNGDrawingGID the drawing)
CREATE TABLE alcPMDrawings (
  DRNGGID UNIQUEIDENTIFIER PRIMARY KEY, DRNGProjGID UNIQUEIDENTIFIER, DRNGDrawingGID UNIQUEIDENTIFIER, DRNGTitle NVARCHAR(255),
  DRNGDoc IMAGE, DRNGType INT, DRNGOperationMode INT, DRNGOriginalPath NVARCHAR(1000), DRNGImportParams IMAGE, DRNGProperties IMAGE,
  DRNGAddedDate DATETIME, DrngInDB INT);
CREATE INDEX alcPMDrawingsProj ON alcPMDrawings (DRNGProjGID);
-- how a sheet shows its drawing's layers (SheetFlags; the row with an empty SFLayer is the sheet's own BW mode)
CREATE TABLE alcPMSheetFlags (SFSheetGID UNIQUEIDENTIFIER NOT NULL, SFLayer NVARCHAR(255) NOT NULL,
  SFColor INT, SFColorBW INT, SFVisible INT, SFVisibleBW INT, PRIMARY KEY (SFSheetGID, SFLayer));

CREATE TABLE alcPMMeasurements (
  MSRMNTGID UNIQUEIDENTIFIER PRIMARY KEY, MSRMNTProjGID UNIQUEIDENTIFIER, MSRMNTDRNGGID UNIQUEIDENTIFIER, MSRMNTOwnerGID UNIQUEIDENTIFIER,
  MSRMNTMCGID UNIQUEIDENTIFIER, MSRMNTType INT, MSRMNTDescr NVARCHAR(1000), MSRMNTLabel NVARCHAR(255), MSRMNTComments NVARCHAR(4000),
  MSRMNTColor INT, MSRMNTLineWidth FLOAT, MSRMNTLineMode INT, MSRMNTLinePosition INT, MSRMNTLineColorTransparency INT,
  MSRMNTUnit NVARCHAR(20), MSRMNTExpr NVARCHAR(4000), MSRMNTValue FLOAT, MSRMNTValueL FLOAT, MSRMNTValueR FLOAT, MSRMNTCount FLOAT,
  MSRMNTLength FLOAT, MSRMNTLengthL FLOAT, MSRMNTLengthR FLOAT, MSRMNTArea FLOAT, MSRMNTAreaL FLOAT, MSRMNTAreaR FLOAT, MSRMNTVolume FLOAT,
  MSRMNTResultNone FLOAT, MSRMNTResultExpr NVARCHAR(4000), MSRMNTTotalResult FLOAT, MSRMNTTotalHorResult FLOAT, MSRMNTTotalVertResult FLOAT,
  MSRMNTTotalCount FLOAT, MSRMNTTotalLength FLOAT, MSRMNTTotalHorLength FLOAT, MSRMNTTotalVertLength FLOAT, MSRMNTTotalArea FLOAT,
  MSRMNTTotalHorArea FLOAT, MSRMNTTotalVertArea FLOAT, MSRMNTCoef FLOAT, MSRMNTAnalysisInTriangles SMALLINT,
  MSRMNTCustomMeasurementGID UNIQUEIDENTIFIER, MSRMNTParamsDef NVARCHAR(4000), MSRMNTStrcrlElmntLibId UNIQUEIDENTIFIER, MSRMNTImported INT,
  MSRMNTNonDrngValue FLOAT, MSRMNTHyperlink NVARCHAR(1000), MSRMNTUpdateDateTime DATETIME);
CREATE INDEX alcPMMeasurementsSheet ON alcPMMeasurements (MSRMNTDRNGGID);

CREATE TABLE alcPMMeasurementInstances (
  MIMeasurementGID UNIQUEIDENTIFIER NOT NULL, MIId INT NOT NULL, MIProjGID UNIQUEIDENTIFIER, MIJobType INT, MIDescr NVARCHAR(1000),
  MIData NVARCHAR, MIParams NVARCHAR(4000), MIParamsUsed NVARCHAR(4000), MISign INT, MICount FLOAT,
  MIValue FLOAT, MIValueL FLOAT, MIValueR FLOAT, MILength FLOAT, MILengthL FLOAT, MILengthR FLOAT, MIArea FLOAT, MIAreaL FLOAT, MIAreaR FLOAT,
  MIExpr NVARCHAR(4000), MILExpr NVARCHAR(4000), MIRExpr NVARCHAR(4000), MILengthExpr NVARCHAR(4000), MILengthLExpr NVARCHAR(4000),
  MILengthRExpr NVARCHAR(4000), MIAreaExpr NVARCHAR(4000), MIAreaLExpr NVARCHAR(4000), MIAreaRExpr NVARCHAR(4000),
  MIResultNone FLOAT, MIResultExpr NVARCHAR(4000), MIResultHorExpr NVARCHAR(4000), MIResultVertExpr NVARCHAR(4000),
  MILengthResultExpr NVARCHAR(4000), MILengthHorResultExpr NVARCHAR(4000), MILengthVertResultExpr NVARCHAR(4000),
  MIAreaResultExpr NVARCHAR(4000), MIAreaHorResultExpr NVARCHAR(4000), MIAreaVertResultExpr NVARCHAR(4000),
  MITotalResult FLOAT, MITotalHorResult FLOAT, MITotalVertResult FLOAT, MITotalCount FLOAT, MITotalLength FLOAT, MITotalHorLength FLOAT,
  MITotalVertLength FLOAT, MITotalArea FLOAT, MITotalHorArea FLOAT, MITotalVertArea FLOAT,
  PRIMARY KEY (MIMeasurementGID, MIId));

CREATE TABLE alcPMMeasurementWPs (
  MSRMNTGID UNIQUEIDENTIFIER NOT NULL, WPGID UNIQUEIDENTIFIER NOT NULL, ProjGID UNIQUEIDENTIFIER, Func NVARCHAR(4000), Value FLOAT,
  Comments NVARCHAR(4000), ConvertToWPUnit INT, PRIMARY KEY (MSRMNTGID, WPGID));

CREATE TABLE alcPMMeasurementInstancesWPs (
  MSRMNTGID UNIQUEIDENTIFIER NOT NULL, InstanceId INT NOT NULL, WPGID UNIQUEIDENTIFIER NOT NULL, ProjGID UNIQUEIDENTIFIER,
  Func NVARCHAR(4000), Value FLOAT, Params NVARCHAR(4000), InstanceParams NVARCHAR(4000), Formula NVARCHAR(4000),
  FormulaNoSymbols NVARCHAR(4000), Comments NVARCHAR(4000), PRIMARY KEY (MSRMNTGID, InstanceId, WPGID));

CREATE TABLE alcPMMeasurementFigureAnalysis (
  MFAMeasurementGID UNIQUEIDENTIFIER NOT NULL, MFAInstanceId INT NOT NULL, MFAFigureId INT NOT NULL, MFAProjGID UNIQUEIDENTIFIER,
  MFADrawingHandle NVARCHAR(50), MFAType INT, MFAAnalysisMethod INT, MFADim1 FLOAT, MFADim2 FLOAT, MFADim3 FLOAT,
  PRIMARY KEY (MFAMeasurementGID, MFAInstanceId, MFAFigureId));

CREATE TABLE alcPMMeasurementParams (
  MPId UNIQUEIDENTIFIER, MPMsrmntGID UNIQUEIDENTIFIER, MPProjGID UNIQUEIDENTIFIER, MPNo INT, MPCode NVARCHAR(20),
  MPType INT, MPValue FLOAT, PRIMARY KEY (MPId, MPCode));

CREATE TABLE alcPMMeasurementFormulae (
  MFId UNIQUEIDENTIFIER, MFMsrmntGID UNIQUEIDENTIFIER, MFProjGID UNIQUEIDENTIFIER, MFCode NVARCHAR(20),
  MFDescr NVARCHAR(255), MFFormula NVARCHAR(4000), MFValue FLOAT, PRIMARY KEY (MFId, MFCode));

CREATE TABLE alcPMRebarElmnts (
  MREId UNIQUEIDENTIFIER PRIMARY KEY, MREMsrmntId UNIQUEIDENTIFIER, MREProjId UNIQUEIDENTIFIER, MRECode NVARCHAR(50), MREDescr NVARCHAR(255),
  MREWBSId UNIQUEIDENTIFIER, MRERebarTypeId UNIQUEIDENTIFIER, MRERebarSizeCode NVARCHAR(20), MRERebarSizeWeight FLOAT, MREWeight FLOAT,
  MRELength FLOAT, MRELengthAnalysis NVARCHAR(1000), MRETotalLen FLOAT, MREAllctnLen FLOAT, MRESpacing FLOAT, MREBarsNo INT,
  MRETotalBarsNo INT, MREElmntsNo INT, MRERotation INT, MREFigType INT, MREMarkingFig NVARCHAR(255), MREMarkingFigSize FLOAT, MREShpImage IMAGE,
  MRELibShapeId UNIQUEIDENTIFIER, MRETblLibShapeId UNIQUEIDENTIFIER, MREVisibilityMode INT);

-- named groups of project items (ProjectGroup), to which a load of measurements can be limited
CREATE TABLE alcPMGroups (GroupId INT PRIMARY KEY, GroupProjGID UNIQUEIDENTIFIER, GroupName NVARCHAR(255), GroupType INT, GroupIsTemp INT);
CREATE TABLE alcPMGroupItems (GIGroupId INT NOT NULL, GIItemGID UNIQUEIDENTIFIER NOT NULL, PRIMARY KEY (GIGroupId, GIItemGID));

CREATE TABLE alcPMWPsInterfaceToACE (WPGID UNIQUEIDENTIFIER PRIMARY KEY, aceWPId NVARCHAR(50), Value FLOAT);

-- library
CREATE TABLE alcLIBUnitAliases (Unit NVARCHAR(20) PRIMARY KEY, BaseUnit NVARCHAR(20) NOT NULL, Factor FLOAT NOT NULL, UnitType INT NOT NULL);
CREATE TABLE alcLIBBaseToDisplayUnits (
  UnitsSystem INT NOT NULL, UnitType INT NOT NULL, BaseUnit NVARCHAR(20) NOT NULL, DisplayUnit NVARCHAR(20) NOT NULL, IsDefault BIT NOT NULL);
CREATE TABLE alcLIBMeasurements (
  MSRMNTGID UNIQUEIDENTIFIER PRIMARY KEY, MSRMNTDescr NVARCHAR(255), MSRMNTType INT, MSRMNTParams NVARCHAR, MSRMNTFuncs NVARCHAR,
  MSRMNTVisible BIT);
CREATE TABLE alcLIBMeasurementParams (MPNo INT PRIMARY KEY, MPDescr NVARCHAR(255), MPValue FLOAT);
CREATE TABLE alcLIBRebarSizes (RSCode NVARCHAR(20) PRIMARY KEY, RSWeight FLOAT, RSUnitType INT);
CREATE TABLE alcLIBRebarTypes (RTId UNIQUEIDENTIFIER PRIMARY KEY, RTDescr NVARCHAR(255));
CREATE TABLE alcLIBStrctrlElmnts (SEId UNIQUEIDENTIFIER PRIMARY KEY, SEDescr NVARCHAR(255));
CREATE TABLE alcLIBShapes (
  ShpId UNIQUEIDENTIFIER PRIMARY KEY, ShpCode NVARCHAR(50), ShpDescr NVARCHAR(255), ShpFigure IMAGE, ShpImage IMAGE, ShpSidesNo INT, InSE BIT);
CREATE TABLE alcLIBShapeParams (
  SPId UNIQUEIDENTIFIER PRIMARY KEY, SPShpId UNIQUEIDENTIFIER, SPCode NVARCHAR(20), SPType INT, SPDefaultValue FLOAT);
CREATE TABLE alcLIBShapeFormulae (
  SFId UNIQUEIDENTIFIER PRIMARY KEY, SFShpId UNIQUEIDENTIFIER, SFCode NVARCHAR(20), SFDescr NVARCHAR(255), SFFormula NVARCHAR(4000));
CREATE TABLE alcLIBShapesInStrctrlElmnts (SEId UNIQUEIDENTIFIER NOT NULL, ShpId UNIQUEIDENTIFIER NOT NULL, PRIMARY KEY (SEId, ShpId));
CREATE TABLE alcLIBDocSpecs (DSId UNIQUEIDENTIFIER PRIMARY KEY, DSCode NVARCHAR(50), DSDescription NVARCHAR(255), DSDefinition IMAGE);

-- application management: users, groups, settings, objects in use
CREATE TABLE alcAMUsers (
  UserGID UNIQUEIDENTIFIER PRIMARY KEY, UserId NVARCHAR(50) NOT NULL UNIQUE, Password NVARCHAR(255), UserName NVARCHAR(255),
  UserIsAdmin BIT, UserIsLogged BIT, UserLastAlive DATETIME);
CREATE TABLE alcAMGroups (GroupGID UNIQUEIDENTIFIER PRIMARY KEY, GroupDescr NVARCHAR(255));
CREATE TABLE alcAMUserGroups (UserGID UNIQUEIDENTIFIER NOT NULL, GroupGID UNIQUEIDENTIFIER NOT NULL, PRIMARY KEY (UserGID, GroupGID));
CREATE TABLE alcAMSettings (SetCode NVARCHAR(255) NOT NULL, SetUserGID NVARCHAR(50) NOT NULL, SetValue IMAGE, PRIMARY KEY (SetCode, SetUserGID));
CREATE TABLE alcAMObjectsInUse (OIUObjId NVARCHAR(255) NOT NULL, OIUOperationId NVARCHAR(50), OIUUserGID NVARCHAR(50), OIUMode INT);

-- the rows the program cannot start without
INSERT INTO alcDBStatus (DBApp, DBVersion) VALUES (1, 1);

-- the administrator, signing in as admin with the password admin (kept as ilLIB.EncryptPassword keeps it: SHA-256, hex)
INSERT INTO alcAMUsers (UserGID, UserId, Password, UserName, UserIsAdmin, UserIsLogged)
  VALUES ('3f1e1c2a-5b7d-4c1e-9a0b-2d6f8e4a1b01', 'admin', '8C6976E5B5410415BDE908BD4DEE15DFB167A9C873FC4BB8A81F6F2AB448A918', 'Administrator', 1, 0);
INSERT INTO alcAMGroups (GroupGID, GroupDescr) VALUES ('3f1e1c2a-5b7d-4c1e-9a0b-2d6f8e4a1b02', 'Administrators');
INSERT INTO alcAMUserGroups (UserGID, GroupGID) VALUES ('3f1e1c2a-5b7d-4c1e-9a0b-2d6f8e4a1b01', '3f1e1c2a-5b7d-4c1e-9a0b-2d6f8e4a1b02');

-- unit aliases: 1 Unit = Factor BaseUnit; UnitType 1 count, 2 length, 3 area, 4 volume, 5 weight
INSERT INTO alcLIBUnitAliases (Unit, BaseUnit, Factor, UnitType) VALUES
  ('pcs', 'pcs', 1, 1), ('no', 'pcs', 1, 1),
  ('m', 'm', 1, 2), ('cm', 'm', 0.01, 2), ('mm', 'm', 0.001, 2), ('km', 'm', 1000, 2),
  ('in', 'm', 0.0254, 2), ('ft', 'm', 0.3048, 2), ('yd', 'm', 0.9144, 2),
  ('m2', 'm2', 1, 3), ('cm2', 'm2', 0.0001, 3), ('mm2', 'm2', 0.000001, 3), ('ha', 'm2', 10000, 3),
  ('in2', 'm2', 0.00064516, 3), ('ft2', 'm2', 0.09290304, 3), ('yd2', 'm2', 0.83612736, 3),
  ('m3', 'm3', 1, 4), ('cm3', 'm3', 0.000001, 4), ('l', 'm3', 0.001, 4), ('ft3', 'm3', 0.028316846592, 4), ('yd3', 'm3', 0.764554857984, 4),
  ('kg', 'kg', 1, 5), ('t', 'kg', 1000, 5), ('lb', 'kg', 0.45359237, 5);

-- the units shown in each units system (0 metric, 1 imperial), the default one of each type first
INSERT INTO alcLIBBaseToDisplayUnits (UnitsSystem, UnitType, BaseUnit, DisplayUnit, IsDefault) VALUES
  (0, 1, 'pcs', 'pcs', 1), (0, 2, 'm', 'm', 1), (0, 2, 'cm', 'cm', 0), (0, 2, 'mm', 'mm', 0), (0, 3, 'm2', 'm2', 1), (0, 3, 'cm2', 'cm2', 0),
  (0, 4, 'm3', 'm3', 1), (0, 5, 'kg', 'kg', 1), (0, 5, 't', 't', 0),
  (1, 1, 'pcs', 'pcs', 1), (1, 2, 'ft', 'ft', 1), (1, 2, 'in', 'in', 0), (1, 2, 'yd', 'yd', 0), (1, 3, 'ft2', 'ft2', 1), (1, 3, 'yd2', 'yd2', 0),
  (1, 4, 'ft3', 'ft3', 1), (1, 4, 'yd3', 'yd3', 0), (1, 5, 'lb', 'lb', 1);
