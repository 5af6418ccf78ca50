// The start: builds the game's scene with the PlayFab title id given, then each line of standard input is a press
var scene = new Scene(args.Length > 0 ? args[0] : "");
string line;
while ((line = System.Console.ReadLine()) != null)
{
    scene.Command(line);
}
