/*
 * Turns dynamic-form and lab operations into stored-procedure calls through SQLHelper, one call
 * per method, each on its own connection and with no state kept between calls. Create methods
 * return the new row id from ExecuteSPRGetNewId, update and delete methods return the true/false
 * of ExecuteSP, and read methods turn DataTable rows into BaseDynaForm, Question and Answer
 * objects. A full form is read top-down: GetBaseFormById reads the form row, GetQuestions reads
 * its questions, and GetAnswers runs once for each question. The Relate methods take ids that
 * earlier create calls returned, and DeleteForm removes the questions before the form row.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Peldadex.DB.Util;
using System.Data;
using Peldadex.Common.Entities;

namespace Peldadex.DB.Form {
    /// <summary>
    /// Dyna forms management.
    /// </summary>
    public static class FormsManagement {

        /// <summary>
        /// Creates new dyna form data record.
        /// </summary>
        /// <param name="formName">Name.</param>
        /// <param name="title">Title.</param>
        /// <param name="description">Description.</param>
        /// <param name="directions">Directions.</param>
        /// <param name="templateId">Template id.</param>
        /// <param name="showTotalScore">Show total score</param>
        /// <returns>Id.</returns>
        public static int CreateFormEntry(string formName, string title, string description, string directions, int templateId, bool showTotalScore) {
            // SQLHelper copies only each parameter's name and value onto the command, turning a
            // null value into DBNull, so the Size and SqlDbType set in these arrays do not reach
            // the database.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@formName", Value = formName, Size = 255, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@title", Value = title, Size = 500, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@description", Value = description, Size = 1000, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@directions", Value = directions, Size = 1000, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@templateId", Value = templateId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                       new SqlParameter() { ParameterName = "@showTotalScore", Value = showTotalScore, Size = 0, SqlDbType = System.Data.SqlDbType.Bit },
                                   };
            // ExecuteSPRGetNewId reads the first column of the first row the procedure returns. It
            // yields 0 when nothing comes back or the value does not parse as an int. Database
            // errors are not caught there and propagate to the caller.
            return SQLHelper.ExecuteSPRGetNewId("sp_CreateDynaForm", parms);
        }

        /// <summary>
        /// Creates new answer based on available info.
        /// </summary>
        /// <param name="text">Answer text.</param>
        /// <param name="value">Answer value.</param>
        /// <param name="order">Answer order.</param>
        /// <returns>Answer id.</returns>
        public static int CreateAnswer(string text, string value, int order) {
            // A null text or value is sent as DBNull. The answer is created on its own, and
            // RelateAnswerToQuestion must be called with the returned id to attach it to a
            // question.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@answerText", Value = text, Size = 2000, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@answerValue", Value = value, Size = 100, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@answerOrder", Value = order, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                   };
            // A return of 0 means the procedure returned no row or a value that is not an int, so
            // callers should check for 0 before relating the answer.
            return SQLHelper.ExecuteSPRGetNewId("sp_CreateAnswer", parms);
        }

        /// <summary>
        /// Creates question related to form.
        /// </summary>
        /// <param name="question">Question text.</param>
        /// <param name="answersType">Answers display type.</param>
        /// <param name="order">Question order.</param>
        /// <returns>Question Id.</returns>
        public static int CreateQuestion(int id, string question, string directions, int  answersType, int order) {
            // Parameters are listed in a different order from the method arguments. Each carries
            // its name into the command, and only that name and its value are passed on.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@id", Value = id, Size = 2000, SqlDbType = System.Data.SqlDbType.Int },
                                       new SqlParameter() { ParameterName = "@question", Value = question, Size = 2000, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@answerType", Value = answersType, Size = 0, SqlDbType = System.Data.SqlDbType.Int },                                       
                                       new SqlParameter() { ParameterName = "@orderNum", Value = order, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                       new SqlParameter() { ParameterName = "@directions", Value = directions, Size = 500, SqlDbType = System.Data.SqlDbType.VarChar },
                                   };
            // The returned id is the value to pass as questionId to RelateAnswerToQuestion and
            // RelateQuestionToForm. It is 0 when the procedure returned nothing parseable.
            return SQLHelper.ExecuteSPRGetNewId("sp_CreateQuestion", parms);        
        }

        /// <summary>
        /// Relates existing answer with an existing question.
        /// </summary>
        /// <param name="answerId">Answer id.</param>
        /// <param name="questionId">Question id.</param>
        /// <returns>Answer question id.</returns>
        public static int RelateAnswerToQuestion(int answerId, int questionId) {
            // Both ids must come from earlier CreateAnswer and CreateQuestion calls. The method
            // checks neither for 0.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@answerId", Value = answerId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                       new SqlParameter() { ParameterName = "@questionId", Value = questionId, Size = 0, SqlDbType = System.Data.SqlDbType.Int }                                       
                                   };
            // The returned id is that of the link row, not the answer or the question.
            return SQLHelper.ExecuteSPRGetNewId("sp_RelateAnswerToQuestion", parms);
        }

        /// <summary>
        /// Relates existing question to dyna form.
        /// </summary>
        /// <param name="questionId">Question id.</param>
        /// <param name="formId">Form id.</param>
        /// <returns>DynaFormQuestion id.</returns>
        public static int RelateQuestionToForm(int questionId, int formId) {
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@formId", Value = formId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                       new SqlParameter() { ParameterName = "@questionId", Value = questionId, Size = 0, SqlDbType = System.Data.SqlDbType.Int }                                       
                                   };
            // As with the other create calls, failures other than an empty or non-integer result
            // surface as exceptions, not as 0.
            return SQLHelper.ExecuteSPRGetNewId("sp_RelateQuestionToForm", parms);
        }

        /// <summary>
        /// Removes form questions from db.
        /// </summary>
        /// <param name="formId">Form id.</param>
        /// <returns>Indication of success.</returns>
        public static bool DeleteFormQuestions(int formId) {
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@formId", Value = formId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },                                       
                                   };
            // ExecuteSP catches any exception, writes its message to the console and returns
            // false. It returns true when the procedure ran without throwing, whether or not any
            // rows were affected.
            return SQLHelper.ExecuteSP("sp_DelteFormQuestions", parms);
        }

        /// <summary>
        /// Deletes base form. First clears the form from related questions and their answers.
        /// </summary>
        /// <param name="formId">Form id.</param>
        public static bool DeleteForm(int formId) {

            // The form row is deleted only if the question deletion ran without an exception. The
            // two procedures run on separate connections with no shared transaction, so a false
            // result from the second call can leave the questions removed while the form row
            // stays.
            if (DeleteFormQuestions(formId)) {
                SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@formId", Value = formId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },                                       
                                   };
                // The result here is that of the form-row procedure alone, since the question step
                // already returned true.
                return SQLHelper.ExecuteSP("sp_DelteForm", parms);
            } else
                return false;
        }

        /// <summary>
        /// Updates base form entry in db.
        /// </summary>
        /// <param name="formId">Form id.</param>
        /// <param name="name">Form name.</param>
        /// <param name="title">Form title.</param>
        /// <param name="isActive">Is active flag.</param>
        /// <param name="description">Form description.</param>
        /// <param name="directions">Form directions.</param>
        /// <param name="templateId">Form template id.</param>
        /// <param name="showTotalScore">Show total score</param>
        /// <returns>Indication of success.</returns>
        public static bool UpdateBaseForm(int formId, string name, string title, bool isActive, string description, string directions, int templateId, bool showTotalScore) {
            // Name and title are declared with size 250 here but 255 and 500 in CreateFormEntry.
            // Because sizes are not passed on, any length limit comes from the procedure's own
            // parameter types.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@formId", Value = formId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                       new SqlParameter() { ParameterName = "@name", Value = name, Size = 250, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@title", Value = title, Size = 250, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@isActive", Value = isActive, Size = 0, SqlDbType = System.Data.SqlDbType.Bit },
                                       new SqlParameter() { ParameterName = "@description", Value = description, Size = 1000, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@directions", Value = directions, Size = 1000, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@templateId", Value = templateId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },                                       
                                       new SqlParameter() { ParameterName = "@showTotalScore", Value = showTotalScore, Size = 0, SqlDbType = System.Data.SqlDbType.Bit },                                       
                                   };
            // Returns false on any database exception, after the message is written to the
            // console, and true otherwise.
            return SQLHelper.ExecuteSP("sp_UpdateBaseForm", parms);
        }

        /// <summary>
        /// Returns all base dyna forms that are currently in the db.
        /// </summary>
        /// <returns>Dyna form collection.</returns>
        public static BaseDynaFormCollection GetDynaForms() {
            // The collection is created before the query, so callers get an empty collection, not
            // null, when no forms exist.
            BaseDynaFormCollection ret = new BaseDynaFormCollection();

            // ExecuteSPRGetTable always builds a new DataTable and fills it, so an empty result
            // gives zero rows. Exceptions are not caught and reach the caller.
            DataTable dt = SQLHelper.ExecuteSPRGetTable("sp_GetDynaForms");
            if (dt != null && dt.Rows.Count > 0) {
                foreach (DataRow dr in dt.Rows) {
                    BaseDynaForm form = new BaseDynaForm();
                    // Convert.ToInt32 and Convert.ToBoolean throw on a DBNull column, while
                    // ToString on DBNull gives an empty string. A null id, template or score flag
                    // therefore fails the whole listing.
                    form.ID = Convert.ToInt32(dr["BaseFormId"]);
                    form.FormName = dr["Name"].ToString();
                    form.Title = dr["Title"].ToString();
                    form.TemplateId = Convert.ToInt32(dr["TemplateId"]);
                    // This listing leaves Directions, Description and questions unset. Use
                    // GetBaseFormById for a complete form.
                    form.ShowTotalScore = Convert.ToBoolean(dr["ShowTotalScore"]);

                    ret.Add(form);
                }
            }
            return ret;
        }

        /// <summary>
        /// Retrieves existing base form details based on form id.
        /// </summary>
        /// <param name="formId">Form id.</param>
        /// <returns>Dyna form.</returns>
        public static BaseDynaForm GetBaseFormById(int formId) {
            // The form object is created up front, so a missing id returns an unfilled
            // BaseDynaForm rather than null.
            BaseDynaForm ret = new BaseDynaForm();

            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@formId", Value = formId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },                                       
                                   };
            DataTable dt = SQLHelper.ExecuteSPRGetTable("sp_GetBaseFormById", parms);

            // The fields are filled only when exactly one row comes back. Zero rows or duplicates
            // leave the object as constructed.
            if (dt != null && dt.Rows.Count == 1) {
                foreach (DataRow dr in dt.Rows) {                    
                    ret.ID = Convert.ToInt32(dr["BaseFormId"]);
                    ret.FormName = dr["Name"].ToString();
                    ret.Title = dr["Title"].ToString();
                    ret.Directions = dr["Directions"].ToString();
                    ret.Description = dr["Description"].ToString();
                    ret.TemplateId = Convert.ToInt32(dr["TemplateId"]);
                    ret.ShowTotalScore = Convert.ToBoolean(dr["ShowTotalScore"]);
                }
            }

            // Questions are loaded with ret.ID, read from the row, not with the formId argument.
            // When the row check fails, GetQuestions still runs with whatever ID a new
            // BaseDynaForm holds. A form with 5 questions costs 1 + 1 + 5 = 7 procedure calls,
            // each on its own connection.
            ret.AddQuestions(GetQuestions(ret.ID));

            return ret;
        }

        /// <summary>
        /// Retrieves existing questions based on form id.
        /// </summary>
        /// <param name="formId">Form id.</param>
        /// <returns>Questions collection.</returns>
        private static QuestionCollection GetQuestions(int formId) {
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@formId", Value = formId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                   };
            QuestionCollection ret = new QuestionCollection();

            // Each row is one question linked to the form. The rows are added in the order the
            // procedure returns them, and Order is read from OrderNumber without re-sorting here.
            DataTable dt = SQLHelper.ExecuteSPRGetTable("sp_GetFormQuestions", parms);

            if (dt != null && dt.Rows.Count > 0) {
                foreach (DataRow dr in dt.Rows) {
                    Question question = new Question();
                    question.ID = Convert.ToInt32(dr["QuestionId"]);
                    question.QuestionText = dr["Question"].ToString();
                    // The integer is cast to the enum without a range check, so an AnswerTypeId
                    // with no matching member still produces a value.
                    question.AnswersDisplay = (Question.AnswerType)Convert.ToInt32(dr["AnswerTypeId"]);
                    question.Order = Convert.ToInt32(dr["OrderNumber"]);
                    // The answers are fetched inside the loop, one procedure call per question
                    // row, before the question is added to the result.
                    question.AddAnswers(GetAnswers(question.ID));
                    // A null Directions column becomes an empty string.
                    question.Directions = dr["Directions"].ToString();

                    ret.Add(question);
                }
            }
            return ret;
        }

        /// <summary>
        /// Retrieves existing answers based on question id.
        /// </summary>
        /// <param name="questionId">Question id.</param>
        /// <returns>Answers collection.</returns>
        private static AnswerCollection GetAnswers(int questionId) {
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@questionId", Value = questionId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                   };
            AnswerCollection ret = new AnswerCollection();

            DataTable dt = SQLHelper.ExecuteSPRGetTable("sp_GetAnswers", parms);

            if (dt != null && dt.Rows.Count > 0) {
                foreach (DataRow dr in dt.Rows) {
                    Answer answer = new Answer();
                    answer.ID = Convert.ToInt32(dr["AnswerId"]);
                    answer.AnswerText = dr["Answer"].ToString();
                    // QuestionId comes from the argument, not from the row, so every answer in the
                    // collection carries the id it was queried by.
                    answer.QuestionId = questionId;
                    answer.Value = dr["Value"].ToString();
                    // An answer row with a null OrderNumber throws here, and the exception passes
                    // up through GetQuestions and GetBaseFormById.
                    answer.Order = Convert.ToInt32(dr["OrderNumber"]);

                    ret.Add(answer);
                }
            }
            return ret;
        }

        /// <summary>
        /// Creates new lab in db.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="abbr">Abbreviation.</param>
        /// <returns>New lab id.</returns>
        public static int CreateNewLab(string name, string description, string abbr) {
            // Description is declared with size 255 here but 200 in UpdateLab. Since only names
            // and values are passed on, the procedure's own types decide truncation.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@name", Value = name, Size = 100, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@description", Value = description, Size = 255, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@abbr", Value = abbr, Size = 20, SqlDbType = System.Data.SqlDbType.VarChar }
                                   };
            // Returns the new lab id, 0 when the procedure returns no parseable value, and throws
            // on database errors.
            return SQLHelper.ExecuteSPRGetNewId("sp_CreateNewLab", parms);
        }

        /// <summary>
        /// Updates an existing lab.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="abbr">Abbrev.</param>
        /// <param name="isActive">Active state.</param>
        /// <param name="parentLabId">Parent lab id.</param>
        /// <returns>Bool indication of success.</returns>
        public static bool UpdateLab(int id, string name, string description, string abbr, bool isActive, int parentLabId) {
            // parentLabId is sent as a plain int. No value is mapped to DBNull here, so a lab
            // without a parent must be expressed by whatever int the procedure treats that way.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@id", Value = id, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                       new SqlParameter() { ParameterName = "@name", Value = name, Size = 100, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@description", Value = description, Size = 200, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@abbr", Value = abbr, Size = 20, SqlDbType = System.Data.SqlDbType.VarChar },
                                       new SqlParameter() { ParameterName = "@isActive", Value = isActive, Size = 0, SqlDbType = System.Data.SqlDbType.Bit },
                                       new SqlParameter() { ParameterName = "@parentLabId", Value = parentLabId, Size = 0, SqlDbType = System.Data.SqlDbType.Int }
                                   };
            // As with the form updates, any exception becomes false after its message is written
            // to the console.
            return SQLHelper.ExecuteSP("sp_UpdateLab", parms);
        }

        /// <summary>
        /// Returns the forms mapped to a visit as an empty collection when none match. Directions
        /// and Description are filled here, but questions and answers are not loaded.
        /// </summary>
        public static BaseDynaFormCollection GetVisitFormsMapping(int visitId) {
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@visitId", Value = visitId, Size = 0, SqlDbType = System.Data.SqlDbType.Int },
                                   };
            // The query runs before the result collection is created. An exception from
            // ExecuteSPRGetTable leaves the method with nothing returned.
            DataTable dt = SQLHelper.ExecuteSPRGetTable("sp_GetVisitFormsMapping", parms);

            BaseDynaFormCollection ret = new BaseDynaFormCollection();

            if (dt != null && dt.Rows.Count > 0) {
                foreach (DataRow dr in dt.Rows) {
                    BaseDynaForm form = new BaseDynaForm();
                    form.ID = Convert.ToInt32(dr["BaseFormId"]);
                    form.FormName = dr["Name"].ToString();
                    form.Title = dr["Title"].ToString();
                    // Null Directions or Description columns become empty strings, while null id,
                    // template or score columns throw in the conversions below.
                    form.Directions = dr["Directions"].ToString();
                    form.Description = dr["Description"].ToString();
                    form.TemplateId = Convert.ToInt32(dr["TemplateId"]);
                    form.ShowTotalScore = Convert.ToBoolean(dr["ShowTotalScore"]);

                    ret.Add(form);
                }

            }

            return ret;
        
        }

        /// <summary>
        /// Calculates and saves the form score.
        /// </summary>
        /// <param name="xmlString">XML doc in string representation.</param>
        /// <returns>Indication of success.</returns>
        public static bool SaveScore(string xmlString) {

            // The whole XML document goes to the procedure as one text value. Nothing here parses
            // it or computes a score, so the document's shape is set by the procedure alone.
            SqlParameter[] parms = {                                       
                                       new SqlParameter() { ParameterName = "@doc", Value = xmlString, Size = int.MaxValue, SqlDbType = System.Data.SqlDbType.VarChar }
                                   };
            // True means only that the procedure ran without throwing. Any scoring outcome is not
            // read back.
            return SQLHelper.ExecuteSP("sp_SaveScore", parms);
        

        }
    }
}
