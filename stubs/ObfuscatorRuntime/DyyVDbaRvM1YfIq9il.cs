// Stand-in for the obfuscator's string decryptor that some files of the point-read client (SELMELIO.ZalreMex)
// call: the code hides some of its own strings behind numbers, and nothing here decodes them.
// Each number gives the placeholder "selmelio_str<number>" (README, Hidden strings).
namespace vJiGl01UUJfXfNWas3
{
    public static class DyyVDbaRvM1YfIq9il
    {
        public static string KX0HrYNeb(int id)
        {
            return "selmelio_str" + id;
        }
    }
}
