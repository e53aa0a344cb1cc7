/*
 * Named List of Score, with no members of its own.
 */
using System.Collections.Generic;

namespace Peldadex.Common.Entities
{
    public class ScoreCollection : List<Score>
    {


        
    }
}
