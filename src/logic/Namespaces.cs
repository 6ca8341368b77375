// Namespaces the game's files import that hold none of the types they use.
namespace hermes.logic.battle { }
namespace hermes.logic.tatanos { }
