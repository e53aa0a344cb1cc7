-- The study database's stored procedures (the model's function imports). Columns are qualified,
-- since MariaDB reads an unqualified name that matches a parameter as the parameter.
DELIMITER //

CREATE PROCEDURE uspSubjectInsert(IN SiteId INT, IN Nickname TEXT, IN FamilyId TEXT, IN Notes TEXT, IN NIMHID TEXT,
  IN Gender TEXT, IN YearBorn INT, IN Status INT, IN SortOrder INT, IN FirstName TEXT, IN LastName TEXT, IN DateOfBirth TEXT)
BEGIN
  INSERT INTO Subjects (SiteId, Nickname, FamilyId, Notes, NIMHID, Gender, YearBorn, Status, SortOrder, FirstName,
    LastName, DateOfBirth, CreatedOn)
  VALUES (SiteId, Nickname, FamilyId, Notes, NIMHID, Gender, IFNULL(YearBorn, 0), IFNULL(Status, 0), IFNULL(SortOrder, 0),
    FirstName, LastName, DateOfBirth, UTC_TIMESTAMP(3));
  SELECT CAST(LAST_INSERT_ID() AS DECIMAL(18, 0));
END //

CREATE PROCEDURE uspSubjectUpdate(IN SubjectId INT, IN SiteId INT, IN Nickname TEXT, IN FamilyId TEXT, IN Notes TEXT,
  IN NIMHID TEXT, IN Gender TEXT, IN YearBorn INT, IN Status INT, IN SortOrder INT, IN FirstName TEXT, IN LastName TEXT,
  IN DateOfBirth TEXT)
BEGIN
  UPDATE Subjects s SET s.SiteId = SiteId, s.Nickname = Nickname, s.FamilyId = FamilyId, s.Notes = Notes,
    s.NIMHID = NIMHID, s.Gender = Gender, s.YearBorn = IFNULL(YearBorn, 0), s.Status = IFNULL(Status, 0),
    s.SortOrder = IFNULL(SortOrder, 0), s.FirstName = FirstName, s.LastName = LastName, s.DateOfBirth = DateOfBirth,
    s.UpdatedOn = UTC_TIMESTAMP(3)
  WHERE s.SubjectId = SubjectId;
  SELECT ROW_COUNT();
END //

CREATE PROCEDURE uspGetSubjectById(IN SubjectId INT)
BEGIN
  SELECT s.* FROM Subjects s WHERE s.SubjectId = SubjectId;
END //

CREATE PROCEDURE uspGetSubjectBySiteId(IN SiteId INT)
BEGIN
  SELECT s.* FROM Subjects s WHERE s.SiteId = SiteId ORDER BY s.LastName, s.FirstName;
END //

CREATE PROCEDURE uspSubjectFindByFirstLastName(IN SiteId INT, IN FirstName TEXT, IN LastName TEXT)
BEGIN
  SELECT s.* FROM Subjects s
  WHERE s.SiteId = SiteId AND s.FirstName = FirstName AND s.LastName = LastName
  ORDER BY s.SubjectId;
END //

DELIMITER ;
