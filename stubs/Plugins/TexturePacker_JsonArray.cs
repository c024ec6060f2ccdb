// Stand-in for the TexturePacker JSON (array) importer's namespace, which MusicNoteBehaviour names in a
// using directive and calls nothing from.
namespace TexturePacker_JsonArray {
}
