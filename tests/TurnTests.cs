using System.Collections.Generic;
using System.Linq;
using Xunit;

public class TurnTests
{
	// The first free run of cells through the centre (cell 40), across or down.
	static List<int> ThroughCentre(string[] board, int length)
	{
		IEnumerable<List<int>> runs = Enumerable.Range(40 - length + 1, length).Where(s => s / 9 == 4 && (s + length - 1) / 9 == 4).Select(s => Sandbox.Cells(s, length, true).ToList())
			.Concat(Enumerable.Range(0, length).Select(k => 40 - k * 9).Where(s => s >= 0 && s + (length - 1) * 9 <= 80).Select(s => Sandbox.Cells(s, length, false).ToList()));
		return runs.First(r => Sandbox.Free(board, r));
	}

	[Fact]
	public void FirstWordMustCoverTheCentreAndBeInTheDictionary()
	{
		var game = new Sandbox();
		game.PassAndPlay();
		(string[] board, string pad) = game.Board();

		List<int> away = new[] { 9, 10, 11, 12, 63, 64, 65, 66 }.Select(s => Sandbox.Cells(s, 6, true).ToList()).First(r => Sandbox.Free(board, r));
		game.Lay(pad, away);
		game.Run("tap GameBottomPanel.OnPlayPressed");
		(string[] afterAway, string padAfterAway) = game.Board();
		Assert.Equal(board, afterAway);
		Assert.Equal(pad.OrderBy(c => c), padAfterAway.OrderBy(c => c));

		List<int> centre = ThroughCentre(board, 6);
		string scrambled = Enumerable.Range(1, 5).Select(i => pad.Substring(i) + pad.Substring(0, i)).First(w => !Sandbox.IsWord(w));
		game.Lay(scrambled, centre);
		string shown = game.Run("tap GameBottomPanel.OnPlayPressed", "show");
		Assert.Contains("Word: " + scrambled, shown);
		Assert.Contains("Score1: 0", shown);
		Assert.Equal(board, game.Board().board);

		game.Lay(pad, centre);
		game.Run("tap GameBottomPanel.OnPlayPressed", "wait 1");
		(string[] played, string refilled) = game.Board();
		Assert.Equal(pad, string.Concat(centre.Select(c => played[c / 9][c % 9])));
		Assert.Contains("Score1: 6", game.Run("show"));
		Assert.DoesNotContain('_', refilled);
	}
}
