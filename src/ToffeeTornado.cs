/*
 * Keeps one toffee tornado's grid cell and drives its visual TornadoController. The constructor
 * asks the game controller for the visual and records the start cell in the shared static
 * ToffeTornadoCracks list. MoveEnd picks a new cell, applies the tornado's effects to the game
 * field there and starts the visual move. MoveFinish runs as that move's callback and destroys
 * whatever sits in the cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToffeeTornado {
	/// <summary>
	/// Grid indices; every field and brick lookup in this class uses [positionY, positionX].
	/// </summary>
	public int positionY;
	public int positionX;

	private readonly TornadoController _myTornado;
	private GameControllerScript script;

	public bool IsMoving {
		get { return _myTornado.IsMoving; }
	}

	/// <summary>
	/// Drops this tornado from the shared static list before killing its visual, which hides it and
	/// destroys it after a particle burst.
	/// </summary>
	public void Hit() {
		GameControllerScript.ToffeeTornados.Remove (this);
		_myTornado.Kill();
	}

	public ToffeeTornado(int y, int x) {
		positionY = y;
		positionX = x;
		_myTornado = GameControllerScript.instance.GiveMeTornado(y, x);
		GameControllerScript.ToffeTornadoCracks.Add(new GameControllerScript.VectorXY(positionY,positionX));
	}
	/// <summary>
	/// The script is stored so that MoveFinish, called later by the visual, can reach the same game
	/// field.
	/// </summary>
	public void MoveEnd(GameControllerScript script) {
	    this.script = script;
        int randomY;
        int randomX;

        // Draws random cells over the whole grid until one passes
        // ToffeeTornadoIsAllowedToMoveHere.
        do {
            randomY = Random.Range(0, GameControllerScript.verticalSize);
            randomX = Random.Range(0, GameControllerScript.horisontalSize);
        } while (!ToffeeTornadoIsAllowedToMoveHere(script, randomY, randomX));
        positionX = randomX;
        positionY = randomY;
        if (script.gameField.GameFieldElements[positionY,positionX] != null) {
            GameControllerScript.ToffeTornadoCracks.Add(new GameControllerScript.VectorXY(positionY,positionX));
        }
        script.gameField.ToffeeTornadoHit(positionY, positionX, script );
        if (script.gameField.GameFieldElements[positionY,positionX] != null) {
            script.gameField.AddToffeeLayer(positionY, positionX, GameFieldElement.AbstractLayer.LayerType.ToffeeTornado);
        }

        // GetBrickPositionStatic takes x before y, unlike the [y, x] indexing elsewhere;
        // MoveFinish is passed as the callback that runs when the visual reaches that position.
        _myTornado.MoveTornado(MoveFinish, GameControllerScript.GetBrickPositionStatic(randomX, randomY));
    }

    private static bool ToffeeTornadoIsAllowedToMoveHere(GameControllerScript script, int randomY, int randomX)
    {
        // A cell qualifies only if it holds an element and that element's layer allows the
        // tornado.
        return script.gameField.GameFieldElements[randomY, randomX] != null && script.gameField.GameFieldElements[randomY, randomX].Layer.IsToffeTornadoAllowedToMoveHere();
    }

    /// <summary>
    /// Runs after the visual arrives. The Active layer is removed from the cell; a brick found
    /// there is queued for destruction with its hit and exploded-candy flags cleared first, and
    /// with no brick a FakeDestroyEffect is added instead.
    /// </summary>
    public void MoveFinish() {
        if (script.gameField.GameFieldElements[positionY, positionX] != null) {
            script.gameField.CallRedraw(positionY, positionX);
            script.gameField.RemoveLayer2(positionY, positionX, GameFieldElement.AbstractLayer.LayerType.Active);
        }

        if (GameControllerScript.GameBricks[positionY, positionX] != null) {
            GameControllerScript.GameBricks[positionY, positionX].isAbleToProduceExplodedCandy = false;
            GameControllerScript.GameBricks[positionY, positionX].isAbleToHit = false;
            script.addCandyToDestroyQueue(GameControllerScript.GameBricks[positionY, positionX], null);
        }
        else {
            DestroyController.AddRegularCandyDestroyEffect(new FakeDestroyEffect());
        }

        script.gameField.fieldBlockScripts[positionY, positionX].ReDraw();
	}

	public void Clear() {
		_myTornado.Clear();
	}

    private bool IsToffeeFieldNotOccupiedByOtherToffee(int randomY, int randomX)
    {
        foreach (var key in GameControllerScript.ToffeTornadoCracks)
        {
            if (randomY == key.Y & randomX == key.X)
            {
                return false;
            }
        }
        return true;
    }
}
