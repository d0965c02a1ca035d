using O = Drasaren;
using T = Drasaren.DetailedParserTree;

/// <summary>
/// A score event placed at tick agr. The base writes its type ID and tick to a section around the
/// fields that each subclass writes, and reads the tick back around the subclass's parse.
/// </summary>
public abstract class Entity
{
	public int agr = 0;

	public Entity()
	{
	}

	public Entity(Entity copy)
	{
		this.agr = copy.agr;
	}

	public abstract int typeID();

	public virtual void serialize(T.Section section)
	{
		section.setValue("type", O.Utils.formatNumber(typeID()));
		section.setValue("tick", O.Utils.formatNumber(agr));
	}

	/// <summary>
	/// Reads an entity of this one's kind from a section written by serialize.
	/// </summary>
	public Entity parseSection(T.Section section)
	{
		Entity entity = parse(section);
		entity.agr = O.Utils.parseInt(section.getValue("tick"));
		return entity;
	}

	protected abstract Entity parse(T.Section section);

	public abstract Entity Copy();

	public virtual bool DoesHaveSameData(Entity to)
	{
		return to.agr == agr;
	}
}
