// Stand-in for the SimpleJSON library: src only names its namespace in a using.
namespace SimpleJSON { internal class Placeholder { } }
