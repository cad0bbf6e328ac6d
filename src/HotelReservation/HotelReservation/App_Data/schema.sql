CREATE TABLE "Table" (email TEXT PRIMARY KEY, password TEXT, SecretAnswer TEXT, ImagePath TEXT);
CREATE TABLE Hotel (name TEXT PRIMARY KEY, country TEXT, city TEXT, noOfRooms INTEGER NOT NULL, RoomsAvailable INTEGER NOT NULL);
CREATE TABLE reserve (secretcode TEXT PRIMARY KEY, hotel TEXT, rooms INTEGER NOT NULL);
