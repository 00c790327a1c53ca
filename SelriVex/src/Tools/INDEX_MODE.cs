/*
 * Index mask modes: updating an entry, or creating one without a file, from camera, image or file.
 */
namespace SelriVex.Tools {
    public enum INDEX_MODE {
        UPDATE = 0,
        CREATE_WITHOUT_FILE = 1,
        CREATE_WITH_CAMERA = 2,
        CREATE_WITH_IMAGE = 3,
        CREATE_WITH_FILE = 4
    }
}
