using System;

// Starts a game and plays it from typed commands until the input ends or 'quit'
public static class Program
{
    public static void Main()
    {
        Board board = Board.Build(Environment.TickCount);
        Console.WriteLine(Board.Commands);
        Console.WriteLine(board.Changes());

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(board.Run(line));
        }
    }
}
