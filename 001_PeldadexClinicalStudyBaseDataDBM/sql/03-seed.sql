-- Seed data the study code assumes: the first visit and visit step 1 with its sequence, the code
-- lists of the medication pages (Code 18 is the default dosage frequency), question and field
-- types, the drug category, class and type rows behind Common.Constants, a form of each layout
-- (1 horizontal, 2 vertical, 45 two columns) on the first visit and one lab, one site, the roles
-- that UtilLookup.RoleListLookup offers (Guest, AppUser, Admin) and one admin login (user admin,
-- password Admin#2026; the hash is the membership stand-in's: Base64(SHA-256(salt bytes + UTF-16
-- password))).
SET @now = UTC_TIMESTAMP(3);
SET @app = '6f1c2b9e-3c1d-4c5e-9a59-1d2a7c7e0a01';
SET @admin = 'a6d0f1d2-8a3b-4f3e-b2a4-0c9f5e7d1b11';
SET @adminRole = 'b1f0c3e4-5d6a-4b7c-8d9e-0f1a2b3c4d01';
SET @userRole = 'b1f0c3e4-5d6a-4b7c-8d9e-0f1a2b3c4d02';
SET @guestRole = 'b1f0c3e4-5d6a-4b7c-8d9e-0f1a2b3c4d03';

INSERT INTO Arms (ArmId, Code, Name) VALUES (1, 'A', 'Arm A');
INSERT INTO VisitTypes (VisitTypeId, Name, Code, Description, DayFrom, DayTo, SortOrder, Status, CreatedOn)
VALUES (1, 'Baseline', 'BL', 'Baseline visit', 0, 0, 1, 1, @now), (2, 'Follow-up', 'FU', 'Follow-up visit', 1, 365, 2, 1, @now);
INSERT INTO Visits (VisitId, VisitTypeId, ArmId, Name, Code, Description, DayFrom, DayTo, SortOrder, Status, CreatedOn)
VALUES (1, 1, 1, 'Baseline', 'V0', 'First visit', 0, 0, 1, 1, @now),
       (2, 2, 1, 'Week 4', 'V4', 'Follow-up after four weeks', 28, 28, 2, 1, @now),
       (3, 2, 1, 'Week 8', 'V8', 'Follow-up after eight weeks', 56, 56, 3, 1, @now);
INSERT INTO VisitSteps (VisitStepId, Name, Description, IsActive) VALUES (1, 'New subject', 'Enrolment of a new subject', 1);
INSERT INTO VisitVisitStep (VisitId, VisitStepId) VALUES (1, 1), (2, 1), (3, 1);
INSERT INTO VisitStepVisitSequences (VisitStepId, VisitId, DaysFromBase, IsActive) VALUES (1, 2, 28, 1), (1, 3, 56, 1);

INSERT INTO CodeTypes (CodeTypeId, Name, Description) VALUES
  (3, 'MultipleTrials', 'Multiple trials'), (4, 'Frequency', 'Dosage frequency'), (5, 'ReasonStopped', 'Reason stopped'),
  (6, 'ResponseType', 'Response'), (7, 'TreatmentInduced', 'Treatment induced');
INSERT INTO Codes (CodeId, CodeTypeId, EnumId, SortOrder, Name, Description) VALUES
  (10, 3, 1, 1, 'Yes', NULL), (11, 3, 2, 2, 'No', NULL), (12, 3, 3, 3, 'Unknown', NULL),
  (18, 4, 1, 1, 'Once a day', NULL), (19, 4, 2, 2, 'Twice a day', NULL), (20, 4, 3, 3, 'As needed', NULL),
  (30, 5, 1, 1, 'Side effects', NULL), (31, 5, 2, 2, 'No effect', NULL), (32, 5, 3, 3, 'Other', NULL),
  (40, 6, 1, 1, 'Good', NULL), (41, 6, 2, 2, 'Partial', NULL), (42, 6, 3, 3, 'None', NULL),
  (50, 7, 1, 1, 'Yes', NULL), (51, 7, 2, 2, 'No', NULL);

INSERT INTO QuestionTypes (QuestionTypeId, Name, Description, CreatedOn) VALUES
  (1, 'Single choice', 'One answer of a list', @now), (2, 'Multiple choice', 'Any answers of a list', @now),
  (3, 'Free text', 'Text typed in', @now), (4, 'Date', 'A date', @now);
INSERT INTO FieldDataTypes (FieldDataTypeId, Name, Description) VALUES (1, 'String', 'Text'), (2, 'Integer', 'Whole number'), (3, 'Date', 'Calendar date');

INSERT INTO DrugCategories (DrugCategoryId, Name, Description, Code, SortOrder, Status, CreatedOn) VALUES
  (1, 'Psychotropic', 'Psychotropic drugs', 'PSY', 1, 1, @now), (2, 'Non-psychotropic', 'Other drugs', 'NON', 2, 1, @now);
INSERT INTO DrugClasses (DrugClassId, DrugCategoryId, Name, Description, SortOrder, Status, CreatedOn) VALUES
  (1, 2, 'Non-psychotropic', 'Drugs outside the psychotropic classes', 1, 1, @now),
  (2, 1, 'Antidepressants', NULL, 2, 1, @now), (3, 1, 'Antipsychotics', NULL, 3, 1, @now);
INSERT INTO DrugTypes (DrugTypeId, Name, Description, SortOrder, Status, CreatedOn) VALUES
  (1, 'Psychotropic', NULL, 1, 1, @now), (2, 'Non-psychotropic', NULL, 2, 1, @now);
INSERT INTO Drugs (DrugId, DrugClassId, DrugTypeId, Name, SortOrder, Status, CreatedOn) VALUES
  (1, 2, 1, 'Sertraline', 1, 1, @now), (2, 2, 1, 'Fluoxetine', 2, 1, @now), (3, 3, 1, 'Risperidone', 3, 1, @now),
  (4, 1, 2, 'Ibuprofen', 4, 1, @now);

-- A free-text or date question keeps its text on an answer row of its own (StudyService.SaveFormAnswers).
INSERT INTO Forms (FormId, Name, Code, FormType, Title, Description, Directions, IsFilledBySubject, ShowTotalScore,
  LayoutType, SortOrder, Status, CreatedOn) VALUES
  (1, 'Mood questionnaire', 'MOOD', 0, 'Mood', 'How the subject feels', 'Answer every question.', 0, 0, 2, 1, 1, @now),
  (2, 'Sleep diary', 'SLEEP', 0, 'Sleep', 'The last week''s sleep', NULL, 1, 0, 1, 2, 1, @now),
  (3, 'Intake', 'INTAKE', 0, 'Intake', 'Facts at enrolment', NULL, 0, 0, 45, 3, 1, @now),
  (4, 'Blood panel', 'BLOOD', 1, 'Blood panel', 'Standard blood tests', NULL, 0, 0, 2, 4, 1, @now);
INSERT INTO Questions (QuestionId, FormId, QuestionTypeId, FieldDataTypeId, QuestionText, SortOrder, Status, IsRequired,
  CreatedOn, UpdatedOn) VALUES
  (1, 1, 1, 1, 'How is your mood today?', 1, 1, 1, @now, @now),
  (2, 1, 2, 1, 'Which of these did you have this week?', 2, 1, 0, @now, @now),
  (3, 1, 3, 1, 'Anything else to tell?', 3, 1, 0, @now, @now),
  (4, 1, 4, 3, 'Date of the last low day', 4, 1, 0, @now, @now),
  (5, 2, 1, 2, 'Hours slept on an average night', 1, 1, 1, @now, @now),
  (6, 2, 3, 1, 'What wakes you up?', 2, 1, 0, @now, @now),
  (7, 3, 1, 1, 'Referred by', 1, 1, 1, @now, @now),
  (8, 3, 3, 1, 'Reason for joining', 2, 1, 0, @now, @now),
  (9, 4, 3, 2, 'Haemoglobin (g/dl)', 1, 1, 1, @now, @now);
INSERT INTO Answers (AnswerId, QuestionId, OptionText, Score, SortOrder, Status, CreatedOn) VALUES
  (1, 1, 'Good', 2, 1, 1, @now), (2, 1, 'Fair', 1, 2, 1, @now), (3, 1, 'Poor', 0, 3, 1, @now),
  (4, 2, 'Sleep loss', 1, 1, 1, @now), (5, 2, 'Low energy', 1, 2, 1, @now), (6, 2, 'Worry', 1, 3, 1, @now),
  (7, 3, 'Text', NULL, 1, 1, @now), (8, 4, 'Date', NULL, 1, 1, @now),
  (9, 5, 'Under 5', 0, 1, 1, @now), (10, 5, '5 to 7', 1, 2, 1, @now), (11, 5, 'Over 7', 2, 3, 1, @now),
  (12, 6, 'Text', NULL, 1, 1, @now),
  (13, 7, 'Doctor', NULL, 1, 1, @now), (14, 7, 'Advert', NULL, 2, 1, @now), (15, 8, 'Text', NULL, 1, 1, @now),
  (16, 9, 'Text', NULL, 1, 1, @now);
INSERT INTO VisitForms (VisitId, FormId, SortOrder) VALUES (1, 1, 1), (1, 2, 2), (1, 3, 3), (2, 4, 1);

INSERT INTO Sites (SiteId, Name, Code, Description, Status, TimeZoneId, TimeZoneOffset, SortOrder, CreatedOn)
VALUES (1, 'Main site', 'MS', 'The study''s first site', 1, 'America/New_York', -5, 1, @now);

INSERT INTO aspnet_Roles (ApplicationId, RoleId, RoleName, LoweredRoleName) VALUES
  (@app, @adminRole, 'Admin', 'admin'), (@app, @userRole, 'AppUser', 'appuser'), (@app, @guestRole, 'Guest', 'guest');
INSERT INTO aspnet_Users (ApplicationId, UserId, UserName, LoweredUserName, IsAnonymous, LastActivityDate)
VALUES (@app, @admin, 'admin', 'admin', 0, @now);
INSERT INTO aspnet_Membership (ApplicationId, UserId, Password, PasswordFormat, PasswordSalt, Email, LoweredEmail, IsApproved,
  IsLockedOut, CreateDate, LastLoginDate, LastPasswordChangedDate, LastLockoutDate, FailedPasswordAttemptCount,
  FailedPasswordAttemptWindowStart, FailedPasswordAnswerAttemptCount, FailedPasswordAnswerAttemptWindowStart)
VALUES (@app, @admin, 'dxTfzty9vRyqYlMMitF8lX7Yi/kBL2dFI78DJpIXwIA=', 1, 'cGVsZGFkZXgtc2VlZC0wMQ==', 'admin@example.org',
  'admin@example.org', 1, 0, @now, @now, @now, @now, 0, @now, 0, @now);
INSERT INTO aspnet_UsersInRoles (UserId, RoleId) VALUES (@admin, @adminRole);
INSERT INTO AppUsers (AppUserId, SiteId, RoleId, FirstName, LastName, Title, SortOrder, Status, UserId, CreatedOn, CreatedBy)
VALUES (1, 1, 2, 'Study', 'Admin', 'Administrator', 1, 1, @admin, @now, 'seed');
