/*
 * Named List of Question, as held by BaseDynaForm.Questions.
 */
using System.Collections.Generic;
using System.Web;

namespace Peldadex.Common.Entities
{
    public class QuestionCollection:List<Question>
    {
    }
}
