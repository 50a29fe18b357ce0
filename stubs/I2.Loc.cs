// Stand-in for I2 Localization (I2.Loc): terms read from the game's table, Localization.txt (Term=Text lines) beside the program.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        static Dictionary<string, string> terms;

        public static string Get(string term)
        {
            terms ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt")).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
            return terms.TryGetValue(term, out var text) ? text : term;
        }
    }
}
