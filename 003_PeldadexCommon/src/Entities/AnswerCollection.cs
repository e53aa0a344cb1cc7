/*
 * Named List of Answer, as held by each Question.
 */
using System.Collections.Generic;
using System.Web;

namespace Peldadex.Common.Entities
{
    public class AnswerCollection:List<Answer>
    {
    }
}
