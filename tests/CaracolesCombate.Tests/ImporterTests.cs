/*
 * Writes hand-made XML to temporary files and loads it through MapImporter and ObjectTypeImporter,
 * then checks the result field by field. Both inputs mix in XML comments or unknown elements that
 * must be skipped, and leave out optional elements and attributes so that the defaults are checked
 * too. A root element other than the expected one must give null.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CaracolesCombate.Tests
{
    public class ImporterTests
    {
        /// <summary>
        /// The importers load from a path, so each call writes the text to a new temporary file and
        /// returns that file's name.
        /// </summary>
        static string Write(string xml)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            return file;
        }

        [Fact]
        public void MapImporterReadsObjectsAndSpawnPoints()
        {
            // The comments inside objects and spawnPoints must be skipped rather than read as
            // entries; the counts of two below depend on that.
            Map map = new MapImporter().Load(Write(
                "<map><name>prueba</name><heightfield><mapHeight>40.5</mapHeight><heightMap>hm</heightMap></heightfield>" +
                "<objects><!-- rocas --><object tag='r1' class='roca'><position x='10.5' z='20' /><rotation>45</rotation></object>" +
                "<object class='arbol'><position x='1' y='7' z='2' /></object></objects>" +
                "<spawnPoints><!-- bichos --><spawnPoint><position x='3' z='4' /><time>2.5</time><type>bug</type>" +
                "<type prob='0.25'>HealthBox</type><continuousSpawn /></spawnPoint>" +
                "<spawnPoint><position x='5' y='6' z='7' /></spawnPoint></spawnPoints></map>"));

            Assert.Equal("prueba", map.name);
            Assert.Equal(40.5f, map.mapHeight);
            Assert.Equal("hm", map.heightMap);

            Assert.Equal(2, map.objects.Count);
            Assert.Equal("r1", map.objects[0].tag);
            Assert.Equal("roca", map.objects[0].type);
            Assert.Equal(10.5f, map.objects[0].position.X);
            Assert.Equal(20f, map.objects[0].position.Z);
            Assert.Equal(45f, map.objects[0].rotation);
            // A position without a y attribute is expected to mean onFloor; giving y, as the
            // second object and spawn point do, clears onFloor and sets Position.Y.
            Assert.True(map.objects[0].onFloor);
            Assert.False(map.objects[1].onFloor);
            Assert.Equal(7f, map.objects[1].position.Y);

            Map.SpawnPoint spawn = map.spawnPoints[0];
            Assert.Equal(2.5f, spawn.time);
            Assert.True(spawn.onFloor);
            // continuousSpawn is set by the empty element's presence alone, and the second spawn
            // point, without it, stays false.
            Assert.True(spawn.continuousSpawn);
            Assert.Equal("bug", spawn.entities[0].name);
            // A type element without a prob attribute gets probability 1.
            Assert.Equal(1f, spawn.entities[0].prob);
            Assert.Equal("HealthBox", spawn.entities[1].name);
            Assert.Equal(0.25f, spawn.entities[1].prob);
            Assert.Equal(2, map.spawnPoints.Count);
            Assert.False(map.spawnPoints[1].onFloor);
            Assert.False(map.spawnPoints[1].continuousSpawn);
            Assert.Equal(6f, map.spawnPoints[1].position.Y);

            // An unexpected root element gives null rather than an exception.
            Assert.Null(new MapImporter().Load(Write("<mapa />")));
        }

        [Fact]
        public void ObjectTypeImporterFillsFieldsAndProperties()
        {
            List<ObjectType> types = new ObjectTypeImporter().Load(Write(
                "<objectTypes><objectType name='bullet' type='CaracolesCombate.Projectile'><mesh>m/bala</mesh>" +
                "<scale>0.5</scale><noCollide /><speed>100</speed></objectType><other /><objectType name='box' /></objectTypes>"));

            // The other element between the object types is skipped, so only two types are read.
            Assert.Equal(2, types.Count);
            ObjectType bullet = types[0];
            Assert.Equal("bullet", bullet.name);
            Assert.Equal("CaracolesCombate.Projectile", bullet.type);
            Assert.Equal("m/bala", bullet.mesh);
            Assert.Equal(0.5f, bullet.scale);
            // The empty noCollide element clears collide, which box shows defaults to true.
            Assert.False(bullet.collide);
            // Unknown child elements such as speed are kept as string properties, and a property
            // never given reads back as "0".
            Assert.Equal("100", bullet.GetProperty("speed"));
            Assert.Equal("0", bullet.GetProperty("damage"));

            ObjectType box = types[1];
            // With only a name, a type defaults to CaracolesCombate.Entity, no mesh and scale 1.
            Assert.Equal("CaracolesCombate.Entity", box.type);
            Assert.Null(box.mesh);
            Assert.Equal(1f, box.scale);
            Assert.True(box.collide);

            Assert.Null(new ObjectTypeImporter().Load(Write("<types />")));
        }
    }
}
