/*
 * Holds a client's ID, name parts and login as plain properties, with a derived full name.
 */
namespace Peldadex.Common.Entities
{
    public class Client
    {
        private int _id;
        private string _firstName;
        private string _lastName;
        private string _login;    

        public int ID
        {
            get {return _id; }
            set {_id=value; }
        }        

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }        

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string Name
        {
            // Joins the parts with one space. A null part formats as empty, so a client with only
            // a first name gets that name followed by a space.
            get { return string.Format("{0} {1}", FirstName, LastName); }
        }

        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }      
    }
}
