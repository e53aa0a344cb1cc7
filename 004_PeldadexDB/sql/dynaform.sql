-- Dynamic-form database (MariaDB): the tables that FormsManagement's procedures imply, and the
-- procedures themselves. Columns are qualified inside the procedures, since MariaDB reads an
-- unqualified name that matches a parameter as the parameter.
CREATE TABLE BaseForm (
  BaseFormId INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(255) NOT NULL,
  Title VARCHAR(500) NULL,
  Description VARCHAR(1000) NULL,
  Directions VARCHAR(1000) NULL,
  TemplateId INT NOT NULL DEFAULT 0,
  ShowTotalScore TINYINT(1) NOT NULL DEFAULT 0,
  IsActive TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE Question (
  QuestionId INT AUTO_INCREMENT PRIMARY KEY,
  Question VARCHAR(2000) NOT NULL,
  AnswerTypeId INT NOT NULL,
  OrderNumber INT NOT NULL DEFAULT 0,
  Directions VARCHAR(500) NULL
);

CREATE TABLE BaseFormQuestion (
  BaseFormQuestionId INT AUTO_INCREMENT PRIMARY KEY,
  BaseFormId INT NOT NULL,
  QuestionId INT NOT NULL,
  FOREIGN KEY (BaseFormId) REFERENCES BaseForm (BaseFormId),
  FOREIGN KEY (QuestionId) REFERENCES Question (QuestionId)
);

CREATE TABLE Answer (
  AnswerId INT AUTO_INCREMENT PRIMARY KEY,
  Answer VARCHAR(2000) NOT NULL,
  Value VARCHAR(100) NULL,
  OrderNumber INT NOT NULL DEFAULT 0
);

CREATE TABLE QuestionAnswer (
  QuestionAnswerId INT AUTO_INCREMENT PRIMARY KEY,
  QuestionId INT NOT NULL,
  AnswerId INT NOT NULL,
  FOREIGN KEY (QuestionId) REFERENCES Question (QuestionId),
  FOREIGN KEY (AnswerId) REFERENCES Answer (AnswerId)
);

-- One row per answered question of a submitted form.
CREATE TABLE Score (
  ScoreId INT AUTO_INCREMENT PRIMARY KEY,
  BaseFormId INT NOT NULL,
  EnteredByName VARCHAR(256) NULL,
  QuestionId INT NOT NULL,
  ScoreValue VARCHAR(2000) NULL,
  CreatedOn DATETIME(3) NOT NULL
);

CREATE TABLE Lab (
  LabId INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  Description VARCHAR(255) NULL,
  Abbr VARCHAR(20) NULL,
  IsActive TINYINT(1) NOT NULL DEFAULT 1,
  ParentLabId INT NULL
);

CREATE TABLE VisitForm (
  VisitFormId INT AUTO_INCREMENT PRIMARY KEY,
  VisitId INT NOT NULL,
  BaseFormId INT NOT NULL,
  FOREIGN KEY (BaseFormId) REFERENCES BaseForm (BaseFormId)
);

DELIMITER //

CREATE PROCEDURE sp_CreateDynaForm(IN formName VARCHAR(255), IN title VARCHAR(500), IN description VARCHAR(1000),
  IN directions VARCHAR(1000), IN templateId INT, IN showTotalScore TINYINT(1))
BEGIN
  INSERT INTO BaseForm (Name, Title, Description, Directions, TemplateId, ShowTotalScore)
  VALUES (formName, title, description, directions, templateId, showTotalScore);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE sp_CreateAnswer(IN answerText VARCHAR(2000), IN answerValue VARCHAR(100), IN answerOrder INT)
BEGIN
  INSERT INTO Answer (Answer, Value, OrderNumber) VALUES (answerText, answerValue, answerOrder);
  SELECT LAST_INSERT_ID();
END //

-- An id of an existing question updates it; any other id creates a new one.
CREATE PROCEDURE sp_CreateQuestion(IN id INT, IN question VARCHAR(2000), IN answerType INT, IN orderNum INT,
  IN directions VARCHAR(500))
BEGIN
  IF EXISTS (SELECT 1 FROM Question q WHERE q.QuestionId = id) THEN
    UPDATE Question q SET q.Question = question, q.AnswerTypeId = answerType, q.OrderNumber = orderNum,
      q.Directions = directions WHERE q.QuestionId = id;
    SELECT id;
  ELSE
    INSERT INTO Question (Question, AnswerTypeId, OrderNumber, Directions) VALUES (question, answerType, orderNum, directions);
    SELECT LAST_INSERT_ID();
  END IF;
END //

CREATE PROCEDURE sp_RelateAnswerToQuestion(IN answerId INT, IN questionId INT)
BEGIN
  INSERT INTO QuestionAnswer (QuestionId, AnswerId) VALUES (questionId, answerId);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE sp_RelateQuestionToForm(IN formId INT, IN questionId INT)
BEGIN
  INSERT INTO BaseFormQuestion (BaseFormId, QuestionId) VALUES (formId, questionId);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE sp_DelteFormQuestions(IN formId INT)
BEGIN
  CREATE TEMPORARY TABLE FormQuestionIds AS
    SELECT fq.QuestionId FROM BaseFormQuestion fq WHERE fq.BaseFormId = formId;
  DELETE FROM BaseFormQuestion WHERE BaseFormQuestion.BaseFormId = formId;
  CREATE TEMPORARY TABLE FormAnswerIds AS
    SELECT qa.AnswerId FROM QuestionAnswer qa JOIN FormQuestionIds f ON f.QuestionId = qa.QuestionId;
  DELETE qa FROM QuestionAnswer qa JOIN FormQuestionIds f ON f.QuestionId = qa.QuestionId;
  DELETE a FROM Answer a JOIN FormAnswerIds f ON f.AnswerId = a.AnswerId;
  DELETE q FROM Question q JOIN FormQuestionIds f ON f.QuestionId = q.QuestionId;
  DROP TEMPORARY TABLE FormQuestionIds;
  DROP TEMPORARY TABLE FormAnswerIds;
END //

CREATE PROCEDURE sp_DelteForm(IN formId INT)
BEGIN
  DELETE FROM VisitForm WHERE VisitForm.BaseFormId = formId;
  DELETE FROM BaseForm WHERE BaseForm.BaseFormId = formId;
END //

CREATE PROCEDURE sp_UpdateBaseForm(IN formId INT, IN name VARCHAR(250), IN title VARCHAR(250), IN isActive TINYINT(1),
  IN description VARCHAR(1000), IN directions VARCHAR(1000), IN templateId INT, IN showTotalScore TINYINT(1))
BEGIN
  UPDATE BaseForm b SET b.Name = name, b.Title = title, b.IsActive = isActive, b.Description = description,
    b.Directions = directions, b.TemplateId = templateId, b.ShowTotalScore = showTotalScore
  WHERE b.BaseFormId = formId;
END //

CREATE PROCEDURE sp_GetDynaForms()
BEGIN
  SELECT b.BaseFormId, b.Name, b.Title, b.TemplateId, b.ShowTotalScore FROM BaseForm b ORDER BY b.Name;
END //

CREATE PROCEDURE sp_GetBaseFormById(IN formId INT)
BEGIN
  SELECT b.BaseFormId, b.Name, b.Title, b.Directions, b.Description, b.TemplateId, b.ShowTotalScore
  FROM BaseForm b WHERE b.BaseFormId = formId;
END //

CREATE PROCEDURE sp_GetFormQuestions(IN formId INT)
BEGIN
  SELECT q.QuestionId, q.Question, q.AnswerTypeId, q.OrderNumber, q.Directions
  FROM Question q JOIN BaseFormQuestion fq ON fq.QuestionId = q.QuestionId
  WHERE fq.BaseFormId = formId ORDER BY q.OrderNumber, q.QuestionId;
END //

CREATE PROCEDURE sp_GetAnswers(IN questionId INT)
BEGIN
  SELECT a.AnswerId, a.Answer, a.Value, a.OrderNumber
  FROM Answer a JOIN QuestionAnswer qa ON qa.AnswerId = a.AnswerId
  WHERE qa.QuestionId = questionId ORDER BY a.OrderNumber, a.AnswerId;
END //

CREATE PROCEDURE sp_CreateNewLab(IN name VARCHAR(100), IN description VARCHAR(255), IN abbr VARCHAR(20))
BEGIN
  INSERT INTO Lab (Name, Description, Abbr) VALUES (name, description, abbr);
  SELECT LAST_INSERT_ID();
END //

CREATE PROCEDURE sp_UpdateLab(IN id INT, IN name VARCHAR(100), IN description VARCHAR(200), IN abbr VARCHAR(20),
  IN isActive TINYINT(1), IN parentLabId INT)
BEGIN
  UPDATE Lab l SET l.Name = name, l.Description = description, l.Abbr = abbr, l.IsActive = isActive,
    l.ParentLabId = parentLabId WHERE l.LabId = id;
END //

CREATE PROCEDURE sp_GetVisitFormsMapping(IN visitId INT)
BEGIN
  SELECT b.BaseFormId, b.Name, b.Title, b.Directions, b.Description, b.TemplateId, b.ShowTotalScore
  FROM BaseForm b JOIN VisitForm vf ON vf.BaseFormId = b.BaseFormId WHERE vf.VisitId = visitId ORDER BY b.Name;
END //

-- Stores one Score row per question of the submitted document:
-- <ROOT><score formId="" userId=""><questions><question questionId="">value</question>...
CREATE PROCEDURE sp_SaveScore(IN doc LONGTEXT)
BEGIN
  DECLARE n INT DEFAULT ExtractValue(doc, 'count(/ROOT/score/questions/question)');
  DECLARE i INT DEFAULT 1;
  WHILE i <= n DO
    INSERT INTO Score (BaseFormId, EnteredByName, QuestionId, ScoreValue, CreatedOn)
    VALUES (ExtractValue(doc, '/ROOT/score/@formId'), ExtractValue(doc, '/ROOT/score/@userId'),
      ExtractValue(doc, CONCAT('/ROOT/score/questions/question[', i, ']/@questionId')),
      ExtractValue(doc, CONCAT('/ROOT/score/questions/question[', i, ']')), NOW(3));
    SET i = i + 1;
  END WHILE;
END //

DELIMITER ;
