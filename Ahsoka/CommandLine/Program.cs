/// <summary>
/// Entry point that passes the command-line arguments straight to Ahsoka.CommandLine.Execute.
/// </summary>
class Program
{
    static void Main(string[] args)
    {
/*ClassLoaderAdds*/
        Ahsoka.CommandLine.Execute(args);
    }
}
