using Drasaren;
using Drasaren.DetailedParserTree;

/// <summary>
/// A score event placed at its tick. The base writes its type ID and tick to a section around the
/// fields that each subclass writes, and reads the tick back around the subclass's parse.
/// </summary>
public abstract class Entity
{
	public int tick = 0;

	public Entity()
	{
	}

	public Entity(Entity copy)
	{
		this.tick = copy.tick;
	}

	public abstract int typeID();

	public virtual void serialize(Section section)
	{
		section.setValue("type", Utils.formatNumber(typeID()));
		section.setValue("tick", Utils.formatNumber(tick));
	}

	/// <summary>
	/// Reads an entity of this one's kind from a section written by serialize.
	/// </summary>
	public Entity parseSection(Section section)
	{
		Entity entity = parse(section);
		entity.tick = Utils.parseInt(section.getValue("tick"));
		return entity;
	}

	protected abstract Entity parse(Section section);

	public abstract Entity Copy();

	public virtual bool DoesHaveSameData(Entity to)
	{
		return to.tick == tick;
	}
}
