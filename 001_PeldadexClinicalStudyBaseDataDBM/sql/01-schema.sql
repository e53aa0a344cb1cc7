-- The study database (MariaDB) behind the model in ../Model: one table a set, the two many-to-many
-- join tables, and a foreign key for each association.

CREATE TABLE `Arms` (
  `ArmId` INT NOT NULL AUTO_INCREMENT,
  `Code` TEXT NULL,
  `Name` TEXT NULL,
  PRIMARY KEY (`ArmId`)
);

CREATE TABLE `CodeTypes` (
  `CodeTypeId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  PRIMARY KEY (`CodeTypeId`)
);

CREATE TABLE `DrugCategories` (
  `DrugCategoryId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  `Code` TEXT NULL,
  `Directions` TEXT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`DrugCategoryId`)
);

CREATE TABLE `DrugClasses` (
  `DrugClassId` INT NOT NULL AUTO_INCREMENT,
  `DrugCategoryId` INT NOT NULL,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  `Directions` TEXT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`DrugClassId`),
  FOREIGN KEY (`DrugCategoryId`) REFERENCES `DrugCategories` (`DrugCategoryId`)
);

CREATE TABLE `DrugTypes` (
  `DrugTypeId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  `Directions` TEXT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`DrugTypeId`)
);

CREATE TABLE `FieldDataTypes` (
  `FieldDataTypeId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  PRIMARY KEY (`FieldDataTypeId`)
);

CREATE TABLE `Forms` (
  `FormId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Code` TEXT NULL,
  `FormType` INT NOT NULL,
  `Title` TEXT NULL,
  `Description` TEXT NULL,
  `Directions` TEXT NULL,
  `Header` TEXT NULL,
  `Trailer` TEXT NULL,
  `IsFilledBySubject` TINYINT(1) NOT NULL,
  `ShowTotalScore` TINYINT(1) NOT NULL,
  `LayoutType` INT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  `CreatedBy` TEXT NULL,
  `UpdatedBy` TEXT NULL,
  `DoubleChecked` TINYINT(1) NULL,
  `DoubleCheckedOn` DATETIME(3) NULL,
  `DoubleCheckedBy` TEXT NULL,
  PRIMARY KEY (`FormId`)
);

CREATE TABLE `QuestionTypes` (
  `QuestionTypeId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Header` TEXT NULL,
  `Trailer` TEXT NULL,
  `Directions` TEXT NULL,
  `Description` TEXT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`QuestionTypeId`)
);

CREATE TABLE `Settings` (
  `SettingId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Value` TEXT NULL,
  `Description` TEXT NULL,
  PRIMARY KEY (`SettingId`)
);

CREATE TABLE `Sites` (
  `SiteId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Code` TEXT NULL,
  `Description` TEXT NULL,
  `Status` INT NOT NULL,
  `TimeZoneId` TEXT NULL,
  `TimeZoneOffset` INT NOT NULL,
  `SortOrder` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`SiteId`)
);

CREATE TABLE `Subjects` (
  `SubjectId` INT NOT NULL AUTO_INCREMENT,
  `SiteId` INT NOT NULL,
  `Nickname` TEXT NULL,
  `FamilyId` TEXT NULL,
  `Notes` TEXT NULL,
  `NIMHID` TEXT NULL,
  `Gender` TEXT NULL,
  `YearBorn` INT NOT NULL,
  `Status` INT NOT NULL,
  `SortOrder` INT NOT NULL,
  `FirstName` TEXT NULL,
  `LastName` TEXT NULL,
  `DateOfBirth` TEXT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  `FirstNameEnc` LONGBLOB NULL,
  `LastNameEnc` LONGBLOB NULL,
  `DateOfBirthEnc` LONGBLOB NULL,
  PRIMARY KEY (`SubjectId`),
  FOREIGN KEY (`SiteId`) REFERENCES `Sites` (`SiteId`)
);

CREATE TABLE `SubjectAltNumbers` (
  `SubjectAltNumberId` INT NOT NULL AUTO_INCREMENT,
  `SubjectId` INT NOT NULL,
  `AltId` TEXT NULL,
  `Description` TEXT NULL,
  `Comment` TEXT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`SubjectAltNumberId`),
  FOREIGN KEY (`SubjectId`) REFERENCES `Subjects` (`SubjectId`)
);

CREATE TABLE `SubjectDrugHistories` (
  `SubjectDrugId` INT NOT NULL,
  `SubjectId` INT NOT NULL,
  `DrugId` INT NOT NULL,
  `AppointmentId` INT NOT NULL,
  `StartDate` DATETIME(3) NULL,
  `EndDate` DATETIME(3) NULL,
  `MultipleTrialsId` INT NULL,
  `DurationUsed` INT NULL,
  `ReasonStoppedId` INT NOT NULL,
  `ReasonTypeId` INT NOT NULL,
  `TreatmentInducedId` INT NOT NULL,
  `DosageFrequencyId` INT NOT NULL,
  `IsCurrent` TINYINT(1) NOT NULL,
  `IsChanged` TINYINT(1) NOT NULL,
  `IsStopped` TINYINT(1) NOT NULL,
  `IsBeforeStudy` TINYINT(1) NOT NULL,
  `Dosage` TEXT NULL,
  `DosageType` TEXT NULL,
  `Notes` TEXT NULL,
  `MdNotes` TEXT NULL,
  `Comments` TEXT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  `SavedOn` DATETIME(3) NOT NULL,
  PRIMARY KEY (`SubjectDrugId`, `SavedOn`)
);

CREATE TABLE `aspnet_Users` (
  `ApplicationId` CHAR(36) NOT NULL,
  `UserId` CHAR(36) NOT NULL,
  `UserName` TEXT NULL,
  `LoweredUserName` TEXT NULL,
  `MobileAlias` TEXT NULL,
  `IsAnonymous` TINYINT(1) NOT NULL,
  `LastActivityDate` DATETIME(3) NOT NULL,
  PRIMARY KEY (`UserId`)
);

CREATE TABLE `aspnet_Membership` (
  `ApplicationId` CHAR(36) NOT NULL,
  `UserId` CHAR(36) NOT NULL,
  `Password` TEXT NULL,
  `PasswordFormat` INT NOT NULL,
  `PasswordSalt` TEXT NULL,
  `MobilePIN` TEXT NULL,
  `Email` TEXT NULL,
  `LoweredEmail` TEXT NULL,
  `PasswordQuestion` TEXT NULL,
  `PasswordAnswer` TEXT NULL,
  `IsApproved` TINYINT(1) NOT NULL,
  `IsLockedOut` TINYINT(1) NOT NULL,
  `CreateDate` DATETIME(3) NOT NULL,
  `LastLoginDate` DATETIME(3) NOT NULL,
  `LastPasswordChangedDate` DATETIME(3) NOT NULL,
  `LastLockoutDate` DATETIME(3) NOT NULL,
  `FailedPasswordAttemptCount` INT NOT NULL,
  `FailedPasswordAttemptWindowStart` DATETIME(3) NOT NULL,
  `FailedPasswordAnswerAttemptCount` INT NOT NULL,
  `FailedPasswordAnswerAttemptWindowStart` DATETIME(3) NOT NULL,
  `Comment` TEXT NULL,
  PRIMARY KEY (`UserId`),
  FOREIGN KEY (`UserId`) REFERENCES `aspnet_Users` (`UserId`)
);

CREATE TABLE `VisitSteps` (
  `VisitStepId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  `IsActive` TINYINT(1) NOT NULL,
  PRIMARY KEY (`VisitStepId`)
);

CREATE TABLE `VisitTypes` (
  `VisitTypeId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `Code` TEXT NULL,
  `Description` TEXT NULL,
  `DayFrom` INT NULL,
  `DayTo` INT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`VisitTypeId`)
);

CREATE TABLE `aspnet_PersonalizationPerUser` (
  `Id` CHAR(36) NOT NULL,
  `PathId` CHAR(36) NULL,
  `UserId` CHAR(36) NULL,
  `PageSettings` LONGBLOB NULL,
  `LastUpdatedDate` DATETIME(3) NOT NULL,
  PRIMARY KEY (`Id`),
  FOREIGN KEY (`UserId`) REFERENCES `aspnet_Users` (`UserId`)
);

CREATE TABLE `aspnet_Profile` (
  `UserId` CHAR(36) NOT NULL,
  `PropertyNames` TEXT NULL,
  `PropertyValuesString` TEXT NULL,
  `PropertyValuesBinary` LONGBLOB NULL,
  `LastUpdatedDate` DATETIME(3) NOT NULL,
  PRIMARY KEY (`UserId`),
  FOREIGN KEY (`UserId`) REFERENCES `aspnet_Users` (`UserId`)
);

CREATE TABLE `aspnet_Roles` (
  `ApplicationId` CHAR(36) NOT NULL,
  `RoleId` CHAR(36) NOT NULL,
  `RoleName` TEXT NULL,
  `LoweredRoleName` TEXT NULL,
  `Description` TEXT NULL,
  PRIMARY KEY (`RoleId`)
);

CREATE TABLE `aspnet_UsersInRoles` (
  `UserId` CHAR(36) NOT NULL,
  `RoleId` CHAR(36) NOT NULL,
  PRIMARY KEY (`UserId`, `RoleId`),
  FOREIGN KEY (`UserId`) REFERENCES `aspnet_Users` (`UserId`),
  FOREIGN KEY (`RoleId`) REFERENCES `aspnet_Roles` (`RoleId`)
);

CREATE TABLE `AppUsers` (
  `AppUserId` INT NOT NULL AUTO_INCREMENT,
  `SiteId` INT NOT NULL,
  `RoleId` INT NULL,
  `FirstName` TEXT NULL,
  `LastName` TEXT NULL,
  `Title` TEXT NULL,
  `SortOrder` INT NOT NULL,
  `Comments` TEXT NULL,
  `Status` INT NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  `UpdatedBy` TEXT NULL,
  `UserId` CHAR(36) NULL,
  `CreatedOn` DATETIME(3) NULL,
  `CreatedBy` TEXT NULL,
  PRIMARY KEY (`AppUserId`),
  FOREIGN KEY (`UserId`) REFERENCES `aspnet_Membership` (`UserId`),
  FOREIGN KEY (`SiteId`) REFERENCES `Sites` (`SiteId`)
);

CREATE TABLE `Codes` (
  `CodeId` INT NOT NULL AUTO_INCREMENT,
  `CodeTypeId` INT NOT NULL,
  `EnumId` INT NOT NULL,
  `SortOrder` INT NOT NULL,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  PRIMARY KEY (`CodeId`),
  FOREIGN KEY (`CodeTypeId`) REFERENCES `CodeTypes` (`CodeTypeId`)
);

CREATE TABLE `Drugs` (
  `DrugId` INT NOT NULL AUTO_INCREMENT,
  `DrugClassId` INT NOT NULL,
  `DrugTypeId` INT NULL,
  `Name` TEXT NULL,
  `Description` TEXT NULL,
  `Directions` TEXT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`DrugId`),
  FOREIGN KEY (`DrugClassId`) REFERENCES `DrugClasses` (`DrugClassId`),
  FOREIGN KEY (`DrugTypeId`) REFERENCES `DrugTypes` (`DrugTypeId`)
);

CREATE TABLE `Questions` (
  `FormId` INT NOT NULL,
  `QuestionTypeId` INT NOT NULL,
  `FieldDataTypeId` INT NOT NULL,
  `QuestionId` INT NOT NULL AUTO_INCREMENT,
  `LabtestId` INT NULL,
  `QuestionText` TEXT NULL,
  `Code` TEXT NULL,
  `Directions` TEXT NULL,
  `SortOrder` INT NOT NULL,
  `Header` TEXT NULL,
  `Trailer` TEXT NULL,
  `Status` INT NOT NULL,
  `IsRequired` TINYINT(1) NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NOT NULL,
  `CreatedBy` TEXT NULL,
  `UpdatedBy` TEXT NULL,
  `ParentQuestionId` INT NULL,
  PRIMARY KEY (`QuestionId`),
  FOREIGN KEY (`FieldDataTypeId`) REFERENCES `FieldDataTypes` (`FieldDataTypeId`),
  FOREIGN KEY (`QuestionTypeId`) REFERENCES `QuestionTypes` (`QuestionTypeId`),
  FOREIGN KEY (`FormId`) REFERENCES `Forms` (`FormId`)
);

CREATE TABLE `SubjectDrugs` (
  `SubjectDrugId` INT NOT NULL AUTO_INCREMENT,
  `SubjectId` INT NOT NULL,
  `DrugId` INT NOT NULL,
  `AppointmentId` INT NOT NULL,
  `StartDate` DATETIME(3) NULL,
  `EndDate` DATETIME(3) NULL,
  `MultipleTrialsId` INT NULL,
  `DurationUsed` INT NULL,
  `ReasonStoppedId` INT NOT NULL,
  `ReasonTypeId` INT NOT NULL,
  `TreatmentInducedId` INT NOT NULL,
  `DosageFrequencyId` INT NOT NULL,
  `IsCurrent` TINYINT(1) NOT NULL,
  `IsChanged` TINYINT(1) NOT NULL,
  `IsStopped` TINYINT(1) NOT NULL,
  `IsBeforeStudy` TINYINT(1) NOT NULL,
  `Dosage` TEXT NULL,
  `DosageType` TEXT NULL,
  `Notes` TEXT NULL,
  `MdNotes` TEXT NULL,
  `Comments` TEXT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`SubjectDrugId`),
  FOREIGN KEY (`DrugId`) REFERENCES `Drugs` (`DrugId`),
  FOREIGN KEY (`SubjectId`) REFERENCES `Subjects` (`SubjectId`)
);

CREATE TABLE `Visits` (
  `VisitId` INT NOT NULL AUTO_INCREMENT,
  `VisitTypeId` INT NOT NULL,
  `ArmId` INT NOT NULL,
  `Name` TEXT NULL,
  `Code` TEXT NULL,
  `Description` TEXT NULL,
  `DayFrom` INT NULL,
  `DayTo` INT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`VisitId`),
  FOREIGN KEY (`ArmId`) REFERENCES `Arms` (`ArmId`),
  FOREIGN KEY (`VisitTypeId`) REFERENCES `VisitTypes` (`VisitTypeId`)
);

CREATE TABLE `VisitForms` (
  `VisitId` INT NOT NULL,
  `FormId` INT NOT NULL,
  `SortOrder` INT NOT NULL,
  PRIMARY KEY (`VisitId`, `FormId`),
  FOREIGN KEY (`FormId`) REFERENCES `Forms` (`FormId`),
  FOREIGN KEY (`VisitId`) REFERENCES `Visits` (`VisitId`)
);

CREATE TABLE `VisitStepVisitSequences` (
  `VisitStepId` INT NOT NULL,
  `VisitId` INT NOT NULL,
  `DaysFromBase` INT NOT NULL,
  `IsActive` TINYINT(1) NOT NULL,
  PRIMARY KEY (`VisitStepId`, `VisitId`),
  FOREIGN KEY (`VisitId`) REFERENCES `Visits` (`VisitId`),
  FOREIGN KEY (`VisitStepId`) REFERENCES `VisitSteps` (`VisitStepId`)
);

CREATE TABLE `Answers` (
  `AnswerId` INT NOT NULL AUTO_INCREMENT,
  `QuestionId` INT NOT NULL,
  `OptionText` TEXT NULL,
  `Code` TEXT NULL,
  `Score` INT NULL,
  `Header` TEXT NULL,
  `Trailer` TEXT NULL,
  `Directions` TEXT NULL,
  `SortOrder` INT NOT NULL,
  `Status` INT NOT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  `CreatedBy` TEXT NULL,
  `UpdatedBy` TEXT NULL,
  PRIMARY KEY (`AnswerId`),
  FOREIGN KEY (`QuestionId`) REFERENCES `Questions` (`QuestionId`)
);

CREATE TABLE `Appointments` (
  `AppointmentId` INT NOT NULL AUTO_INCREMENT,
  `SubjectId` INT NOT NULL,
  `VisitId` INT NOT NULL,
  `SiteId` INT NOT NULL,
  `AppUserId` INT NOT NULL,
  `Title` TEXT NULL,
  `Location` TEXT NULL,
  `Description` TEXT NULL,
  `StartTime` DATETIME(3) NOT NULL,
  `EndTime` DATETIME(3) NOT NULL,
  `Duration` INT NOT NULL,
  `Status` INT NOT NULL,
  `ScheduledBy` TEXT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`AppointmentId`),
  FOREIGN KEY (`AppUserId`) REFERENCES `AppUsers` (`AppUserId`),
  FOREIGN KEY (`SubjectId`) REFERENCES `Subjects` (`SubjectId`),
  FOREIGN KEY (`VisitId`) REFERENCES `Visits` (`VisitId`)
);

CREATE TABLE `AppointmentForms` (
  `AppointmentFormId` INT NOT NULL AUTO_INCREMENT,
  `FormId` INT NOT NULL,
  `AppointmentId` INT NOT NULL,
  `Notes` TEXT NULL,
  `Comments` TEXT NULL,
  `TotalScore` INT NOT NULL,
  `Status` INT NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  `SortOrder` INT NULL,
  `CreatedOn` DATETIME(3) NULL,
  `CreatedBy` TEXT NULL,
  `UpdatedBy` TEXT NULL,
  PRIMARY KEY (`AppointmentFormId`),
  FOREIGN KEY (`AppointmentId`) REFERENCES `Appointments` (`AppointmentId`),
  FOREIGN KEY (`FormId`) REFERENCES `Forms` (`FormId`)
);

CREATE TABLE `FormAnswers` (
  `FormAnswerId` INT NOT NULL AUTO_INCREMENT,
  `AppointmentFormId` INT NOT NULL,
  `QuestionId` INT NOT NULL,
  `AnswerId` INT NOT NULL,
  `FreeTextAnswer` TEXT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  PRIMARY KEY (`FormAnswerId`),
  FOREIGN KEY (`AppointmentFormId`) REFERENCES `AppointmentForms` (`AppointmentFormId`)
);

CREATE TABLE `FormVisibilityByVisitForSubjects` (
  `FormId` INT NOT NULL,
  `VisitId` INT NOT NULL,
  `DaysPriorToVisit` INT NOT NULL,
  `DaysAfterVisit` INT NOT NULL,
  PRIMARY KEY (`FormId`, `VisitId`),
  FOREIGN KEY (`FormId`) REFERENCES `Forms` (`FormId`),
  FOREIGN KEY (`VisitId`) REFERENCES `Visits` (`VisitId`)
);

CREATE TABLE `RecreationalDrugOrSubstances` (
  `RecreationalDrugOrSubstanceId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NULL,
  `SubjectId` INT NOT NULL,
  `Dose` TEXT NULL,
  `Unit` TEXT NULL,
  `Frequency` INT NULL,
  `FrequencyUnit` TEXT NULL,
  `TypeName` TEXT NULL,
  `UseStartDate` DATETIME(3) NULL,
  `UseEndDate` DATETIME(3) NULL,
  `AppointementId` INT NULL,
  `Status` INT NOT NULL,
  `Comments` TEXT NULL,
  `CreatedOn` DATETIME(3) NOT NULL,
  `UpdatedOn` DATETIME(3) NULL,
  `Createdby` TEXT NULL,
  `UpdatedBy` TEXT NULL,
  PRIMARY KEY (`RecreationalDrugOrSubstanceId`),
  FOREIGN KEY (`AppointementId`) REFERENCES `Appointments` (`AppointmentId`),
  FOREIGN KEY (`SubjectId`) REFERENCES `Subjects` (`SubjectId`)
);

CREATE TABLE `SubjectVisit` (
  `SubjectId` INT NOT NULL,
  `VisitId` INT NOT NULL,
  PRIMARY KEY (`SubjectId`, `VisitId`),
  FOREIGN KEY (`SubjectId`) REFERENCES `Subjects` (`SubjectId`),
  FOREIGN KEY (`VisitId`) REFERENCES `Visits` (`VisitId`)
);

CREATE TABLE `VisitVisitStep` (
  `VisitId` INT NOT NULL,
  `VisitStepId` INT NOT NULL,
  PRIMARY KEY (`VisitId`, `VisitStepId`),
  FOREIGN KEY (`VisitId`) REFERENCES `Visits` (`VisitId`),
  FOREIGN KEY (`VisitStepId`) REFERENCES `VisitSteps` (`VisitStepId`)
);
