using System.IO;
using System.Linq;
using UnityEngine;

namespace Game.Tests {
	// A player at the keyboard: full throttle (LeftControl) and the steering axis "Key X" set
	// through the host's commands, aimed at the next gate of the course that the track holds.
	class Driver {
		readonly Host.Game game;
		int gate;
		public Driver(Host.Game game) { this.game = game; }

		static StreckenController Track() { return Engine.Objects.Select(g => g.GetComponent<StreckenController>()).First(s => s != null); }
		static Transform Boat() { return Engine.Objects.First(g => g.tag == "Player").transform; }

		// Waits for the start lights, then drives for the seconds given.
		public void Drive(float seconds) {
			GameController gc = ServedGame.Controller();
			while (gc.rennenStatus < 2) game.Command("run 0.1", TextWriter.Null);
			StreckenController track = Track();
			game.Command("hold LeftControl", TextWriter.Null);
			for (float t = 0; t < seconds; t += 0.1f) {
				Transform boat = Boat();
				Vector2 p = new Vector2(boat.position.x, boat.position.z);
				for (int n = 0; n < track.dotMakro.Length; n++) {
					if (track.dotMakro[gate] == 0) {
						Vector2 l = track.dotLeft[gate], r = track.dotRight[gate];
						Vector2 line = r - l, b = p - l;
						if (b.x * line.y - line.x * b.y >= 0) break;
					}
					gate = (gate + 1) % track.dotMakro.Length;
				}
				int next = gate;
				do next = (next + 1) % track.dotMakro.Length; while (track.dotMakro[next] != 0);
				Vector2 target = (track.dotLeft[next] + track.dotRight[next]) / 2;
				Vector3 to = new Vector3(target.x - p.x, 0, target.y - p.y);
				Vector3 forward = new Vector3(boat.forward.x, 0, boat.forward.z);
				float side = Vector3.Cross(forward.normalized, to.normalized).y;
				float yaw = boat.GetComponent<Rigidbody>().angularVelocity.y;
				float steer = Mathf.Clamp(side * 1.5f - yaw * 0.8f, -1, 1);
				game.Command("axis \"Key X\" " + steer.ToString(System.Globalization.CultureInfo.InvariantCulture), TextWriter.Null);
				game.Command("run 0.1", TextWriter.Null);
			}
			game.Command("release LeftControl", TextWriter.Null);
			game.Command("axis \"Key X\" 0", TextWriter.Null);
		}
	}
}
