/// <summary>
/// A cell of Pathfinding's grid. Pathfinding copies these by value (the reused neighbour array,
/// the open list, the previous links), so it is a struct. isValid false marks "no cell": a
/// blocked start or a missing previous link, which is also what a default value holds.
/// </summary>
public struct IntVector2 {
	public int x;
	public int z;
	public bool isValid;

	public IntVector2(int x, int z) {
		this.x = x;
		this.z = z;
		isValid = true;
	}

	public IntVector2(bool valid) {
		x = 0;
		z = 0;
		isValid = valid;
	}

	/// <summary>
	/// Refills a reused cell in place; the cell is valid from then on.
	/// </summary>
	public void setData(int x, int z) {
		this.x = x;
		this.z = z;
		isValid = true;
	}

	public bool sameAs(IntVector2 o) {
		return x == o.x && z == o.z;
	}
}
